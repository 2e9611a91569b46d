using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The isolation ini that StLibC2.dll reads beside itself to reach the installed product's
    /// Common Client libraries. It is copied once per process from the product's folder (BASEDIR
    /// of the product's PathExpansionMap) into the program's folder.
    /// </summary>
    internal static class SepIsolateIni
    {
        const string IniName = "Isolate.ini";
        const string PathExpansionMap = @"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\Common Client\PathExpansionMap";
        static readonly object _Lock = new object();
        static bool _Copied;

        /// <summary>
        /// Without the product (no BASEDIR value, or no ini there) nothing is copied and the native
        /// call that follows fails the way it reports; a failed copy is reported to db.
        /// </summary>
        internal static void Copy(Db db)
        {
            lock (_Lock)
            {
                if (_Copied) return;
                _Copied = true;
                try
                {
                    StRegValue baseDir = StRegValue.CollectValueOf(db, PathExpansionMap, "BASEDIR", SystemView.Win64);
                    if (baseDir == null || string.IsNullOrEmpty(baseDir.ExpandedValue)) return;
                    string ini = System.IO.Path.Combine(baseDir.ExpandedValue, IniName);
                    if (!File.Exists(ini)) return;
                    File.Copy(ini, System.IO.Path.Combine(App.Current.ExecutionDir, IniName), true);
                }
                catch (Exception e)
                {
                    e.ReportTo(ReportException.To.Db, db);
                }
            }
        }
    }
}
