using System;
using System.Runtime.InteropServices;

namespace EvreRex.Common
{
    /// <summary>
    /// Image bytes pinned in memory, for the native PNG library.
    /// </summary>
    public class MemoryTexture : IDisposable
    {
        private byte[] m_Data;
        private GCHandle m_Handle;

        public MemoryTexture(byte[] data)
        {
            m_Data = data;
            m_Handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        }

        public IntPtr GetBuffer()
        {
            return m_Handle.AddrOfPinnedObject();
        }

        public int GetBufferSize()
        {
            return m_Data.Length;
        }

        public void Dispose()
        {
            if (m_Handle.IsAllocated)
            {
                m_Handle.Free();
            }
        }
    }
}
