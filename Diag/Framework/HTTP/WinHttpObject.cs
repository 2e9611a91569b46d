/*
 * Base class that owns one WinHTTP handle under a simple count: the count starts at 1, AddRef
 * raises it, and each Dispose lowers it, closing the handle when it reaches zero. The Check
 * overloads turn a zero handle or a false result into a managed exception through
 * WinHttp.ThrowExceptionForLastError.
 */
using System;

namespace Alvovio.Diag.Framework.HTTP
{
    // Base class to wrap a HINTERNET token.
    internal class WinHttpObject : IDisposable
    {
        // WinHTTP.dll implements a token system. Handle is a HINTERNET token.
        int refcount = 1;
        public WinHttpObject(IntPtr handle)
        {
            Handle = handle;
        }

        ~WinHttpObject()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            refcount--;
            if (refcount <= 0)
            {
                // Zeroing Handle afterwards keeps later Dispose calls, including the finalizer's,
                // from closing the handle again.
                if (Handle.ToInt64() != 0)
                    WinHttp.WinHttpCloseHandle(Handle);

                Handle = IntPtr.Zero;
            }
        }

        public void AddRef()
        {
            refcount++;
        }

        // Store the WinHTTP.dll HINTERNET token
        internal IntPtr Handle
        {
            get;
            private set;
        }

        protected void SetHandle(IntPtr h)
        {
            Handle = h;
        }

        /// <summary>
        /// Returns the handle unchanged so calls can nest, as in Check(WinHttp.WinHttpOpen(...)).
        /// </summary>
        protected static IntPtr Check(IntPtr handle)
        {
            if (handle.ToInt64() == 0)
                WinHttp.ThrowExceptionForLastError();
            return handle;
        }

        protected static bool Check(bool result)
        {
            if (!result)
                WinHttp.ThrowExceptionForLastError();
            return result;
        }
    }
}
