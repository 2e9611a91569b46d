/*
 * Collects access permissions for single files. ScFilePermission replaces the per-file step: it
 * looks up the cached file by uid and, only if the file exists, asks the collector for that file's
 * permissions. ScFilePermissions runs these items through the shared file collector base under its
 * own progress text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Cache;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class ScFilePermission : FileScriptItem<ViewFiles>
    {
        static private LogCmds _LogCmds = new LogCmds(typeof(ScFilePermission), new List<string> { "SystemView", "ExpandBy", "Path" });

        protected override LogCmds LogCmds
        {
            get { return _LogCmds; }
        }

        protected override bool CollectFile(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
        {
            IFileInfo fi = FileInfo.Lookup(scriptCmd.Db, uid);

            if (fi != null && fi.Exists)
            {
                // The stored native path is passed with the native view, whatever SystemView this
                // item was expanded with.
                collector.CollectFilePermissions(fi.NativePath, SystemView.Native);
            }
            
            // Returns true even when the file is missing, so a missing file is not treated as a
            // failure at this step.
            return true;
        }
    }

    public class ScFilePermissions : FileCollectorBase<ScFilePermission, ViewFiles, ViewFiles>
    {
        public override SdCmdTbl.Status Run()
        {
            return base.Run();
        }
        protected override string ProgressText
        {
            get { return "CollectFilePermissions_LT"; }
        }
    }
}
