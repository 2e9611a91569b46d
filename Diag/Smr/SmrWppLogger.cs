/*
 * Configures an event-tracing session for a single provider and later gathers its trace files into
 * the diagnostic collection. The constructor names files after the operation. Collect picks up
 * every SmrTrace_*.etl file in OutputDirectory, so traces from all operations are gathered
 * together and then deleted.
 */
using System.Collections.Generic;
using System.IO;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Os;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Path = System.IO.Path;


namespace Alvovio.Diag.Smr
{
    public class SmrWppLogger : WppLogger
    {
        private ProgressController _Progress;

        public override string ProductShortName { get { return "SMR"; } }
        public override string SessionId { get { return "BrileRoSmrWpp"; } }
        public override string OutputDirectory
        {
            get
            {
                // This folder sits beside PrivateTempDir, not inside it. It is created on every
                // read, which does nothing if it already exists.
                string directory = Path.Combine(Path.GetDirectoryName(App.Current.PrivateTempDir), "dalrelin_etl");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public override List<Provider> ProviderList
        {
            get { return new List<Provider> { new Provider("BE4171F1-8285-41B8-A4AB-7D6E73BD8712") }; }
        }

        public SmrWppLogger(string op, ProgressController progress = null)
        {
            // For example, op "Fix" gives files starting with "SmrTrace_Fix_", which Collect's
            // wildcard pattern matches.
            this.base_filename = "SmrTrace_" + op + "_";
            this.total_drive_space_mb = 100;
            LogTraceLevel = TraceLevel.Verbose;

            _Progress = progress;
        }

        public void Collect(bool isProgressDisplayed)
        {
            if (isProgressDisplayed && _Progress != null)
            {
                _Progress.Reset(ProgressModeType.PerCall, "CollectingDebugLogs_LT", 10, 1);
            }

            var collector      = new ScBinaryFiles();
            var binaryFile     = new ScBinaryFile { Path = Path.Combine(OutputDirectory, "SmrTrace_*.etl"), SystemView = SystemView.x86, DeleteAfterCollecting = true };
            var binaryFileView = new ViewBinaryFileList { Path = @"\\WppLogs_LT" };

            // The shared "WppLogs" group links the file entry to the view that lists it.
            binaryFile.Groups.Add("WppLogs");
            binaryFileView.Groups.Add("WppLogs");

            collector.Items.Add(binaryFile);
            collector.Views.Add(binaryFileView);
            collector.DirectCmd(new ObjectName(), "SmrWpp" + ThreatScan.SerialNum());
        }
    }
}
