/*
 * Imports a COM bitmap interface that reports size and pixel format and locks a pixel rectangle
 * into BitmapLockData. Methods return uint status codes, and member order must match the native
 * vtable.
 */
using PixelFormatId = System.Drawing.Imaging.PixelFormat;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EvreRex.TransparentControls
{
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
	internal interface IBitmapImage
	{
		uint GetSize(out Size size);
		uint GetPixelFormatID(out PixelFormatId pixelFormat);
		uint LockBits(ref Rectangle rect, uint flags, PixelFormatId pixelFormat, out BitmapLockData lockedBitmapData);
		uint UnlockBits(ref BitmapLockData lockedBitmapData);
		uint GetPalette();
		uint SetPalette();
	}
}
