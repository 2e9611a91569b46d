/*
 * Shared base for handles onto native results. It holds the path, the native pointer and the error
 * text, and records the outcome of the first TryGet. Freeing the pointer is left to the
 * subclasses' Dispose overrides.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Os.SepSettings
{
    public abstract class CcBase : IDisposable
    {
        protected readonly string Path;
        protected IntPtr IntPtr { get; set; }

        /// <summary>
        /// After calling TryGet, you can get the error message
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Error = null;

        protected bool? IsTryGet { get; private set; }

        protected bool IsDisposed { get; set; }
        /// <summary>
        /// Errors whose text contains 0x80000100 are not counted as actual errors.
        /// </summary>
        public bool IsActualError => !Error.IsNullOrEmpty() && !Error.Contains("0x80000100");
        protected bool IsDisposable { get; set; } = true;

        protected CcBase(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Success means there is no error text. The outcome is stored so that later TryGet calls
        /// reuse it.
        /// </summary>
        protected bool Return()
        {
            IsTryGet = Error.IsNullOrEmpty();
            return IsTryGet.Value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only marks the object disposed; the base class itself frees nothing.
            if (!IsDisposable || IsDisposed) { return; }
            IsDisposed = true;
        }

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GetCcValue(
            [MarshalAs(UnmanagedType.LPWStr)] string path, 
            [MarshalAs(UnmanagedType.LPWStr)] string name, 
            [MarshalAs(UnmanagedType.I4)] CcDto.CcValueType type);
    }
}
