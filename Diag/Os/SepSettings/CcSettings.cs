/*
 * Lists the child setting names under a native settings path. TryGet calls the native listing
 * once, copies each returned name into Names, and keeps the native block until Dispose frees it
 * with DeleteCcSettings. TryGetNames instead reads the same child names back from the database
 * rows that CcCollect writes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables.Sep;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcSettings : CcBase
    {
        public List<string> Names { get; } = new List<string>();

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetCcSettings([MarshalAs(UnmanagedType.LPWStr)] string path);

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void DeleteCcSettings(IntPtr intPtr);


        /// <param name="path">See ccLib.dll 'XmlSettingsMap' for path</param>
        public CcSettings(string path) : base(path)
        {

        }

        public bool TryGet(Db db)
        {
            // SepIsolateIni.Copy(db) runs before every call, including calls answered from the
            // cached result.
            SepIsolateIni.Copy(db);
            return TryGet();
        }

        private bool TryGet()
        {
            // The first outcome is cached, so a repeated call neither reaches native code again
            // nor adds duplicate names.
            if (IsTryGet != null)
            {
                return IsTryGet.Value;
            }
            // The pointer is kept in IntPtr even on failure, so Dispose can free it.
            IntPtr = GetCcSettings(Path);
            CcDto.CcValues intPtr = (CcDto.CcValues)Marshal.PtrToStructure(IntPtr, typeof(CcDto.CcValues));
            if (!intPtr.IsOk)
            {
                Error = intPtr.ErrorMsg;
                Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Error, DebugMesg(Error));
                return Return();
            }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Info, DebugMesg("Parse CcSettings. "));

            IntPtr[] ptrs = new IntPtr[intPtr.Count];
            // The Count pointers are copied into a managed array, then each one is read as a
            // null-terminated UTF-16 string. A count of 0 leaves Names empty.
            Marshal.Copy(intPtr.Ptrs, ptrs, 0, intPtr.Count);
            foreach (IntPtr ptr in ptrs)
            {
                string name = Marshal.PtrToStringUni(ptr);
                Names.Add(name);
            }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Exit, DebugMesg(string.Empty));
            return Return();
        }

        protected override void Dispose(bool disposing)
        {
           // Uses the same guard as the base class; this override frees the native block instead
           // of calling the base.
           if(!IsDisposable || IsDisposed) { return; }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Entry, 
                DebugMesg(string.Empty));
            DeleteCcSettings(IntPtr);
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Exit, DebugMesg(string.Empty));
            IsDisposed = true;
        }

        private string DebugMesg(string prefixMesg)
        {
            return $"{prefixMesg} CcSettings for path: {Path}";
        }
        
        /// <summary>
        /// Uses the database only. It returns false with null when the path has no row. Otherwise
        /// it returns the Name of every row whose ParentId is that row's id, which may be none.
        /// </summary>
        public static bool TryGetNames(Db db,
            string path,
            out List<string> names)
        {
            if (!CcPath.TryLookup(db, path, out CcPath ccPath))
            {
                names = null;
                return false;
            }

            SqlWhere where = new SqlWhere().And(CcPathTbl.ParentId,
                    SqlWhere.Operator.Equal,
                    ccPath.RowId);

            names = new List<string>();
            foreach (CcPath ccChildPath in CcPath.LookupList(db, where))
            {
                names.Add(ccChildPath.Name);
            }

            return true;
        }
    }
}
