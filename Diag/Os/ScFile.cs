/*
 * Defines single-file collection items and their result check. ScFile.ResultCheck runs after
 * collection: it looks up each collected uid, logs missing files and files that failed to read,
 * and, depending on AutoError, marks the script and changes the status. ScFiles is the list
 * collector, and it can limit the collector to executables.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class ScFile : FileScriptItem<ViewFiles>
    {
        static private LogCmds _LogCmds = new LogCmds(typeof(ScFile), new List<string> { "SystemView", "ExpandBy", "Path" });

        protected override LogCmds LogCmds
        {
            get { return _LogCmds; }
        }

        public override SdCmdTbl.Status ResultCheck(Collector scriptCmd)
        {
            foreach (long iUID in ItemUIDs)
            {
                // We need to check the actual path, not a case-folded version, to find if anything was expanded
                IFileInfo fi = FileInfo.Lookup(scriptCmd.Db, iUID);
                string str_path = fi.NativePath;

                // For a missing file, only the Exit setting marks the script and sets Exit. The
                // log entry is written in every case, with the path placed directly after the
                // message.
                if (!FsObject.IsPresent(fi))
                {
                    string strError = "File not found.";
                    if (AutoError == ErrorHandling.Exit)
                    {
                        SetIsDcAutoErrorTrue(scriptCmd, strError, str_path);
                        _CmdStatus = SdCmdTbl.Status.Exit;
                    }
                    scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.AutoFileNotFound, strError + str_path));
                }
                else if (fi.IsError)
                {
                    string strError = "Error accessing file. Winerror: " + fi.Error.ToString();
                    // For a file that failed to read, only the Continue setting marks the script
                    // and sets RanError; the log entry is written either way.
                    if (AutoError == ErrorHandling.Continue)
                    {
                        SetIsDcAutoErrorTrue(scriptCmd, strError, str_path);
                        _CmdStatus = SdCmdTbl.Status.RanError;
                    }
                    scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.AutoFileNotFound, strError + ". File: " + str_path));
                }
            }
            // If no uid triggered a change, the status is returned as it was before the check.
            return _CmdStatus;
        }
    }

    public class ScFiles : FileCollectorBase<ScFile, ViewFiles, ViewFiles>
    {
        public bool CollectExecutableOnly { get; set; }

        protected override void SetCollectorProperties(IFileInfoCollector collector)
        {
            base.SetCollectorProperties(collector);

            // This only ever turns the flag on; when it is false, the collector keeps whatever the
            // base setup set.
            if (CollectExecutableOnly)
            {
                collector.CollectOnlyExecutables = true;
            }
        }
    }
}
