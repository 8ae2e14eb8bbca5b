using System;

namespace Cylavel.Common
{
    /// <summary>
    /// Base for classes that hold connections or threads. CleanUp runs once, however often Dispose
    /// is called.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        private bool disposed = false;

        protected DisposableBase()
        {
        }

        public void Dispose()
        {
            lock (this)
            {
                if (disposed)
                    return;
                disposed = true;
            }
            CleanUp();
        }

        protected virtual void CleanUp()
        {
        }
    }
}
