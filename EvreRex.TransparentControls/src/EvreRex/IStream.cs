/*
 * Declares a COM stream interface for reading, writing, seeking, copying, locking and querying a
 * native stream. Because it is imported as IUnknown-based, member order must match the native
 * vtable slot order; reordering or inserting a member calls the wrong slot.
 */
using System;
using System.Runtime.InteropServices;

namespace EvreRex
{
	[ComImport]
	[Guid("0000000c-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IStream
	{
		void Read([Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbRead);
		void Write([MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbWritten);
		void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition);
		void SetSize(long libNewSize);
		void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten);
		void Commit(int grfCommitFlags);
		void Revert();
		void LockRegion(long libOffset, long cb, int dwLockType);
		void UnlockRegion(long libOffset, long cb, int dwLockType);
		void Stat(out StorageStatistics pstatstg, int grfStatFlag);
		void Clone(out IStream ppstm);
	}
}
