/*
 * Records and reads the file version of SMRDll.dll in the execution directory, kept in the
 * application database as a string variable named SMR.DllVersion. CollectSmrDllVersion writes it,
 * ignoring any database failure. SmrDllVersion reads it back and returns an empty string if
 * opening or reading fails.
 */
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Smr
{
    public static class GetSmrVersion
    {
        private const string DllVersionVar = "SMR.DllVersion";

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public static void CollectSmrDllVersion()
        {
            // GetVersionInfo runs before the try, so a missing DLL throws to the caller; only the
            // database write is guarded.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(App.Current.ExecutionDir, "SMRDll.dll"));

            var sdVar = new SdVar
            {
                Name = DllVersionVar,
                Source = new ObjectName().ToString(),
                Value = versionInfo.FileVersion,
                VarType = SdVarTbl.VarType.String
            };

            try
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    sdVar.Write(db);
                }
            }
            catch
            {
            }
        }

        public static string SmrDllVersion
        {
            get
            {
                try
                {
                    using (var db = App.Current.Sdb.OpenDb())
                    {
                        return SdVar.Get<string>(db, DllVersionVar, SdVarTbl.VarType.String);
                    }
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
