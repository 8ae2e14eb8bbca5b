using System;
using System.Runtime.InteropServices;
using EvreRex;
using HResult = ImagingStatus;
using FrameInfo = BitmapInfoData;

/// <summary>
/// The native image decoder that ImageDecoder wraps (Windows CE). Declarations only: nothing on
/// the desktop path decodes through it, and its library does not ship with these files.
/// </summary>
internal static class ImagingNative
{
   private const string Library = "ImagingNative.dll";

   [DllImport(Library)]
   internal static extern HResult CloneDecoder(ImageHandle decoder, out ImageHandle clone);

   [DllImport(Library)]
   internal static extern HResult CreateDecoderFromStream(IStream stream, out ImageHandle decoder);

   [DllImport(Library)]
   internal static extern HResult ReleaseDecoder(ImageHandle decoder);

   [DllImport(Library)]
   internal static extern HResult GetDecoderInfo(ImageHandle decoder, out FrameInfo info, out DecodeFlags options);

   [DllImport(Library)]
   internal static extern HResult GetResolution(ImageHandle decoder, out float dpiX, out float dpiY);

   [DllImport(Library)]
   internal static extern HResult GetPixelFormat(ImageHandle decoder, out System.Drawing.Imaging.PixelFormat format);

   [DllImport(Library)]
   internal static extern HResult GetContainerFormat(ImageHandle decoder, out Guid format);
}

/// <summary>
/// Options a decoder reports with its frame information
/// </summary>
[Flags]
internal enum DecodeFlags
{
}
