/*
 * Collects access permissions for directories. ScDirPermission overrides the per-directory step:
 * it looks up the cached directory by its uid and, only if the directory exists, passes its native
 * path to the collector's permission routine. ScDirsPermission runs these items through the shared
 * directory collector base under its own progress text. ScDirStats is a ScDirs list that, after
 * the base collection, walks its items again to gather directory statistics.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Cache;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.Win;

namespace Alvovio.Diag.Os
{
    public class ScDirPermission : DirScriptItem<ViewDirectory>
    {
        static private LogCmds _LogCmds = new LogCmds(typeof(ScDirPermission), new List<string> { "SystemView", "ExpandBy", "Path" });

        protected override LogCmds LogCmds
        {
            get { return _LogCmds; }
        }

        protected override bool CollectDir(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
        {
            // The uid refers to a directory record already held in the script's database.
            IDirectoryInfo di = DirectoryInfo.Lookup(scriptCmd.Db, uid, null);

            // Check for null to handle case here directory does not exist,
            // in which case all called of DirectoryInfo.Lookup() should have
            // trapped.
            if (di != null && di.Exists)
            {
                collector.CollectDirectoryPermissions(di.NativePath, SystemView.Native);
            }
           
            // Returns true whether or not anything was collected, so a missing directory is not
            // reported as a failure here.
            return true;
        }
    }

    public class ScDirsPermission : DirCollectorBase<ScDirPermission, ViewMultiDir, ViewDirectory>
    {
        public override SdCmdTbl.Status Run()
        {
            return base.Run();
        }
        protected override string ProgressText
        {
            get { return "CollectDirPermissions_LT"; }
        }
    }

    public class ScDirStats : ScDirs
    {
        public override string ProgressOperation
        {
            get { return "CollectDirStats_LT"; }
        }

        protected override void PostCollect(IFileInfoCollector collector)
        {
            foreach (ScDir sc_dir in Items)
            {
                // Checked before each item, so cancelling between directories stops the loop
                // before the next directory starts.
                CheckForCancel();

                // Passes this list's own worker, which lets CollectStats also check for cancel
                // between the paths of one item.
                sc_dir.CollectStats(collector, this, this.BackgroundWorker);
            }
        }
        protected override string ProgressText
        {
            get { return "CollectDirStats_LT"; }
        }
        public override SdCmdTbl.Status Run()
        {
            return base.Run();
        }
 }
}
