/*
 * Declares value types and a status enum that mirror native imaging and storage structures for the
 * COM interfaces. IBitmapImage.LockBits fills BitmapLockData and UnlockBits takes it back, while
 * IStream.Stat fills StorageStatistics. C# structs default to sequential layout, so field order
 * and field types fix the native layout; reordering or resizing a field shifts every later field.
 * Handle structs hold private IntPtr fields, so each marshals as one or two pointer-sized values.
 */
using System;
using System.Runtime.InteropServices;
using PixelFormatId = System.Drawing.Imaging.PixelFormat;

internal struct NativeHandleHolder
{
	private IntPtr handle;
}

/// <summary>
/// Stride is signed, while width and height are unsigned; Scan0 points at the first locked row.
/// </summary>
internal struct BitmapLockData
{
	public uint Width;
	public uint Height;
	public int Stride;
	public PixelFormatId PixelFormat;
	public IntPtr Scan0;
	public IntPtr Reserved;
}

internal enum ImagingStatus : int
{
	Ok = 0,
	GenericError = 1,
	InvalidParameter = 2,
	OutOfMemory = 3,
	ObjectBusy = 4,
	InsufficientBuffer = 5,
	NotImplemented = 6,
	Win32Error = 7,
	WrongState = 8,
	Aborted = 9,
	FileNotFound = 10,
	ValueOverflow = 11,
	AccessDenied = 12,
	UnknownImageFormat = 13,
	FontFamilyNotFound = 14,
	FontStyleNotFound = 15,
	NotTrueTypeFont = 16,
	UnsupportedGdiplusVersion = 17,
	GdiplusNotInitialized = 18,
	PropertyNotFound = 19,
	PropertyNotSupported = 20,
}

internal struct IntPair
{
	public int X;
	public int Y;
}

internal struct NativeObjectHandle
{
	private IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct StorageStatistics
{
	[MarshalAs(UnmanagedType.LPWStr)]
	public string Name;
	public int Type;
	public long Size;
	public IntPair ModifiedTime;
	public IntPair CreationTime;
	public IntPair AccessTime;
	public int Mode;
	public int LocksSupported;
	public Guid ClassId;
	public int StateBits;
	public int Reserved;
}

internal struct BitmapInfoData
{
	public uint Width;
	public uint Height;
	public uint Stride;
	public uint PixelFormatFlags;
	public PixelFormatId PixelFormat;
	public uint Flags;
	public uint Reserved1;
	public uint Type;
	public uint Reserved2;
	public double DpiX;
	public double DpiY;
	public uint Reserved3;
}

internal struct NativeHandlePair
{
	private IntPtr firstHandle;
	private IntPtr secondHandle;
}

internal struct ImageHandle
{
	private IntPtr handle;
}

/// <summary>
/// Bytes in memory order: blue, green, red, alpha.
/// </summary>
internal struct ByteColor
{
	public byte Blue;
	public byte Green;
	public byte Red;
	public byte Alpha;
}
