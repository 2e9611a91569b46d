/*
 * After the inherited directory collection runs, finds the most recently modified subdirectory of
 * the Firefox profiles folder under ApplicationData. It records that directory's UID and writes
 * the FIREFOXEXTENSIONFILEPATH product variable pointing to extensions.json inside it.
 */
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products {
    public class ScLastModifiedSubDirs : ScDirs {
        public long LastModifiedDirectoryId { get; private set; }

        protected override void PostCollect(IFileInfoCollector collector) {
            base.PostCollect(collector);
            // If the Mozilla folder is missing, only a warning is logged and no product variable
            // is written at all.
            if (!Directory.Exists(Expand.Value(Db, ExpandBy.Env, "%ApplicationData%") + "\\Mozilla")) {
                Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.ScriptWarn, "Firefox installation directory not found"));
                return;
            }
            string profilesPath = Expand.Value(Db, ExpandBy.Env, @"%ApplicationData%\Mozilla\Firefox\Profiles");
            // An empty expansion or an unknown directory also returns early without writing the
            // variable.
            if (string.IsNullOrEmpty(profilesPath)) return;
            IDirectoryInfo root = Os.DirectoryInfo.LookupByPath(Db, profilesPath, SystemView.Default);
            if (root == null) return;
            ICollection<IDirectoryInfo> dirs = root.GetSubdirs(SystemView.Default);
            IDirectoryInfo lastModifiedDir = null;
            // A later directory replaces the current pick only when its TimeModified is strictly
            // greater, so ties keep the first one seen; times 10, 30, 30 select the first 30.
            foreach (var dir in dirs) {
                if (lastModifiedDir == null)
                    lastModifiedDir = dir;
                else if (lastModifiedDir.TimeModified.CompareTo(dir.TimeModified) < 0)
                    lastModifiedDir = dir;
            }
            if (lastModifiedDir != null) {
                LastModifiedDirectoryId = lastModifiedDir.UID;
                new SdProdVar(ShortName, "FIREFOXEXTENSIONFILEPATH", SdProdVarTbl.ValueType.File, @lastModifiedDir.NativePath+"\\extensions.json").Write(Db);
                return;
            }
            // Reached only when the profiles folder has no subdirectories; the variable is still
            // written, holding just the bare file name part.
            new SdProdVar(ShortName, "FIREFOXEXTENSIONFILEPATH", SdProdVarTbl.ValueType.File, string.Empty + "\\extensions.json").Write(Db);
        }
    }
}
