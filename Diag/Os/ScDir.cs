/*
 * Describes directory collection items and the views that show them. ScDir is one directory entry.
 * Once its paths are expanded into _ExpandedPaths, CollectStats asks a file-info collector for
 * statistics on each path in turn, and ToString renders the entry's settings as one line of text.
 * ScDirs runs a list of ScDir entries through the shared directory collector base. ViewDirectory
 * holds display settings for a single directory and ViewMultiDir for several.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Diag.Cache;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.Win;

namespace Alvovio.Diag.Os
{
    public class ScDir : DirScriptItem<ViewDirectory>
    {
        /// <summary>
        /// One static instance per type, built from the property names Collect, SystemView,
        /// ExpandBy and Path; the LogCmds override below hands it back.
        /// </summary>
        static private LogCmds _LogCmds = new LogCmds(typeof(ScDir), new List<string> { "Collect", "SystemView", "ExpandBy", "Path" });

        protected override LogCmds LogCmds
        {
            get { return _LogCmds; }
        }

        /// <summary>
        /// Returns the stored status as it is, without looking at the collected items.
        /// </summary>
        public override SdCmdTbl.Status ResultCheck(Collector scriptCmd)
        {
            return _CmdStatus;
        }

        internal void CollectStats(IFileInfoCollector collector, Collector scriptCmd, ScriptBackgroundWorker bw)
        {
            // Paths are visited in expansion order; the same SystemView, Collect and
            // ExcludeSubdirs settings apply to every one of them.
            foreach (PathMap exp_path in _ExpandedPaths)
            {
                collector.CollectDirectoryStats(exp_path.Path, SystemView, Collect, ExcludeSubdirs);
                // A null worker is allowed and skips the cancel check; with a worker, cancellation
                // is checked after each path, so a long list can stop between paths.
                if (bw != null)
                {
                    bw.CheckForCancel();
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.Append("{ScDir: Path=\"");
            sb.Append(Path);
            sb.Append("\" (");
            sb.Append(SystemView.ToString());
            sb.Append(")");

            // Example: Path C:\Temp, SystemView Native, ExpandBy None and excluded subdirectories
            // "a" and "b" give {ScDir: Path="C:\Temp" (Native)-[ a b ] - followed by the Collect
            // value, then +Files when files are collected, then the closing brace.
            if (ExpandBy != ExpandBy.None)
            {
                sb.Append(" ExpandBy=" + ExpandBy.ToString());
            }

            if (ExcludeSubdirs.Count > 0)
            {
                sb.Append("-[");
                foreach (string excl_dir in ExcludeSubdirs)
                {
                    sb.Append(" ");
                    sb.Append(excl_dir);
                }
                sb.Append(" ]");
            }
            sb.Append(" - " + Collect.ToString());

            if (CollectFiles)
            {
                sb.Append("+Files");
            }
            return sb.ToString()+"}";
        }
    }

    public class ScDirs : DirCollectorBase<ScDir, ViewMultiDir, ViewDirectory>
    {
        public override SdCmdTbl.Status Run()
        {
            return base.Run();
        }
    }

	public class ViewDirectory : ViewFiles
	{
        public string DirPath { get; set; }
        public override string DisplayedBy { get { return "SdvData.FileExp"; } }
		public bool DisplayIfNotPresent { get; set; }

		public ViewDirectory()
		{
			Source = new ObjectName();
			// New views display the directory even when it is absent, unless this is set to false.
			DisplayIfNotPresent = true;
		}
	}

    public class ViewMultiDir : ViewFiles
	{
		public List<string> Groups { get; set; }
		public bool FilterFilesByGroup { get; set; }
		public bool FilterSubdirsByGroup { get; set; }

		public override string DisplayedBy { get { return "SdvData.FileExp"; } }

		public ViewMultiDir()
		{
			Source = new ObjectName();
			// Starts with an empty group list, so code that reads it never meets null unless it is
			// assigned.
			Groups = new List<string>();
		}
	}
}
