/*
 * Wraps a native image-decoder handle. Constructors get the handle by creating a decoder from a
 * stream, cloning another decoder's handle, or adopting a given handle. Query methods pass the
 * handle to ImagingNative and send each returned status through CheckResult, which stores failures
 * for GetLastError. Dispose releases the handle and resets it, so the finalizer can call it again
 * safely after an explicit call.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using EvreRex.TextViewer;
using EvreRex;
using HResult = ImagingStatus;
using FrameInfo = BitmapInfoData;

internal sealed class ImageDecoder : IDisposable
{
   protected HResult lastError;
   internal ImageHandle handle;

   internal ImageDecoder()
   {
   }

   ~ImageDecoder()
   {
      Dispose();
   }

   private ImageDecoder (ImageDecoder that)
   {
      CheckResult(ImagingNative.CloneDecoder(that.handle, out handle));
   }

   internal ImageDecoder(ImageHandle that, HResult operationSuccessStatus)
   {
      SetHandle(that);
   }

   public ImageDecoder(IStream iStream, bool capacryFile)
   {
      CheckResult(ImagingNative.CreateDecoderFromStream(iStream, out handle));
   }

   public ImageDecoder(string waFile, bool capacryFile)
   {
   }

   public void Dispose()
   {
      // A default handle means none is held, so there is nothing to release.
      if (!handle.Equals(default(ImageHandle)))
      {
         ImagingNative.ReleaseDecoder(handle);
         // Resetting to default makes any later Dispose, such as the finalizer's, skip the
         // release.
         handle = default(ImageHandle);
      }
   }
   public static ImageDecoder Create(IStream iStream, bool capacryFile)
   {
      return new ImageDecoder(iStream, capacryFile);
   }

   public HResult GetInfo(out FrameInfo pInfo, out DecodeFlags pOptions)
   {
      return CheckResult(ImagingNative.GetDecoderInfo(handle, out pInfo, out pOptions));
   }

   public uint GetWidth()
   {
      FrameInfo pInfo;
      DecodeFlags pOptions;

      GetInfo(out pInfo, out pOptions);

      // Any failing status from GetInfo is recorded in lastError, but this method returns only the
      // width, cast to uint.
      return (uint)pInfo.Width;
   }

   public HResult GetLastError()
   {
      return lastError;
   }

   public HResult GetResolution(out VectorF pResolution)
   {
      float mX; float mY;
      HResult result = CheckResult(ImagingNative.GetResolution(handle, out mX, out mY));
      // Copies the two separate native out values into the caller's VectorF.
      pResolution.X = mX;
      pResolution.Y = mY;
      return result;
   }

   public PixelFormat GetPixelFormat()
   {
      PixelFormat pFormat;
      CheckResult(ImagingNative.GetPixelFormat(handle, out pFormat));
      return pFormat;
   }

   public HResult GetContainerFormat(out Guid pFormat)
   {
      return CheckResult(ImagingNative.GetContainerFormat(handle, out pFormat));
   }

   public uint GetHeight()
   {
      FrameInfo pInfo;
      DecodeFlags pOptions;

      GetInfo(out pInfo, out pOptions);

      return (uint)pInfo.Height;
   }

   internal void SetHandle(ImageHandle that)
   {
      handle = that;
   }

   protected HResult CheckResult(HResult error)
   {
      // Only a non-Ok status overwrites lastError, so it keeps the most recent failure even after
      // later successful calls. The status is returned unchanged in both cases.
      if (HResult.Ok != error) return lastError = error;
      return error;
   }
}
