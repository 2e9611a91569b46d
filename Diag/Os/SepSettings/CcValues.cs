/*
 * Reads every value under one settings path from StLibC2.dll and turns each native entry into a
 * CcValue in Values. TryGet(Db) copies the isolation ini first, then calls the native library;
 * when IsTryGet already holds a result, that result is returned without calling again. The native
 * result pointer is kept in IntPtr, and Dispose hands it to DeleteCcValues.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os.SepSettings
{
    /// <summary>
    /// Fetches every value of one settings path; the native result is held until Dispose.
    /// </summary>
    public class CcValues : CcBase
    {
        public List<CcValue> Values { get; } = new List<CcValue>();

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetCcValues([MarshalAs(UnmanagedType.LPWStr)] string path);

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void DeleteCcValues(IntPtr intPtr);

        public CcValues(string path) : base(path)
        {
        }

        public bool TryGet(Db db)
        {
            // The ini has to be beside the program before the first native call.
            SepIsolateIni.Copy(db);
            return TryGet();
        }

        private bool TryGet()
        {
            if (IsTryGet != null)
            {
                return IsTryGet.Value;
            }
            IntPtr = GetCcValues(Path);
            CcDto.CcValues result = (CcDto.CcValues)Marshal.PtrToStructure(IntPtr, typeof(CcDto.CcValues));
            if (!result.IsOk)
            {
                // On failure only the native message is kept, and no values are read.
                Error = result.ErrorMsg;
                return Return();
            }
            // result.Ptrs points at Count native pointers, one per value; with Count 3, three
            // CcPtr structures are read.
            IntPtr[] ptrs = new IntPtr[result.Count];
            Marshal.Copy(result.Ptrs, ptrs, 0, result.Count);
            foreach (IntPtr ptr in ptrs)
            {
                CcDto.CcPtr value = (CcDto.CcPtr)Marshal.PtrToStructure(ptr, typeof(CcDto.CcPtr));
                Values.Add(value.Convert());
            }
            return Return();
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposable || IsDisposed) { return; }
            DeleteCcValues(IntPtr);
            IsDisposed = true;
        }
    }
}
