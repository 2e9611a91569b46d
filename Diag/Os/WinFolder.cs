/*
 * Rebuilds the set of Windows folder paths from values already stored in the OS variable table.
 * Lookup reads each entry by variable type and name, with an empty string as the default, and
 * fills SystemX86 from System when a 64-bit system has no stored value. TryLookup wraps Lookup for
 * callers that treat any failure as "no data".
 */
using System;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class WinFolder
    {
        public string ApplicationData { get; private set; }
        public string ApplicationDataLocal { get; private set; }
        public string Desktop { get; private set; }
        public string DesktopCommon { get; private set; }
        public string Documents { get; private set; }
        public string DocumentsCommon { get; private set; }
        public string Startup { get; private set; }
        public string StartupCommon { get; private set; }
        public string ProgramFiles { get; private set; }
        public string ProgramFilesX86 { get; private set; }
        public string ProgramFilesCommon { get; private set; }
        public string ProgramFilesCommonX86 { get; private set; }
        public string System { get; private set; }
        public string SystemX86 { get; private set; }
        public string Windows { get; private set; }
        public string SystemDrive { get; private set; }

        public static WinFolder Lookup(Db db)
        {
            // The SdSystem row is read only for its architecture, which decides the SystemX86
            // fallback below.
            var sdSystem = SdSystem.Lookup(db, App.Current.ExecutionDir);
            var winFolder = new WinFolder();
            // Each read has to use the same variable type the value was stored under: drive and
            // program file entries use Environment, windir uses EnvironmentSystem, and the shell
            // folders use EnvironmentUser, as WinFolders writes them.
            winFolder.SystemDrive = OsVarTbl.Get(db,OsVarTbl.VarType.Environment, @"SystemDrive", string.Empty);
            winFolder.Windows = OsVarTbl.Get(db,OsVarTbl.VarType.EnvironmentSystem, @"windir", string.Empty);
            winFolder.ApplicationData = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"ApplicationData", string.Empty);
            winFolder.ApplicationDataLocal = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"LocalApplicationData", string.Empty);
            winFolder.Desktop = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"Desktop", string.Empty);
            winFolder.DesktopCommon = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"CommonDesktopDirectory", string.Empty);
            winFolder.Documents = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"Personal", string.Empty);
            winFolder.DocumentsCommon = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"CommonDocuments", string.Empty);            
            winFolder.Startup = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"Startup", string.Empty);
            winFolder.StartupCommon = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"CommonStartup", string.Empty);
            winFolder.System = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"System", string.Empty);
            winFolder.SystemX86 = OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, @"SystemX86", string.Empty);
            // The fallback applies only on X64 when System is known and SystemX86 is not; e.g.
            // System "C:\Windows\system32" gives "C:\Windows\system32\SysWOW64".
            if ((sdSystem.Architecture == Framework.SdOs.OsArchitecture.X64) && (string.IsNullOrEmpty(winFolder.SystemX86)) && (!string.IsNullOrEmpty(winFolder.System)))
            {
                winFolder.SystemX86 = global::System.IO.Path.Combine(winFolder.System, @"SysWOW64");
            }
            winFolder.ProgramFiles = OsVarTbl.Get(db, OsVarTbl.VarType.Environment, @"ProgramFiles", string.Empty);
            winFolder.ProgramFilesX86 = OsVarTbl.Get(db, OsVarTbl.VarType.Environment, @"ProgramFiles(x86)", string.Empty);
            winFolder.ProgramFilesCommon = OsVarTbl.Get(db, OsVarTbl.VarType.Environment, @"CommonProgramFiles", string.Empty);
            winFolder.ProgramFilesCommonX86 = OsVarTbl.Get(db, OsVarTbl.VarType.Environment, @"CommonProgramFiles(x86)", string.Empty);
            return winFolder;
        }

        /// <summary>
        /// Any exception from Lookup, including one from the SdSystem lookup, yields false with a
        /// null winFolder.
        /// </summary>
        public static bool TryLookup(Db db, out WinFolder winFolder)
        {
            try
            {
                winFolder = Lookup(db);
                return true;
            }
            catch (Exception)
            {
                winFolder = null;
                return false;
            }
        }
    }
}
