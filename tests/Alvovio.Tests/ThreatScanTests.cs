/*
 * Runs the threat scan end to end, each time inside its own SettingsDomain, against the scan
 * engine built from stubs/SmrEngine and a reputation server from RepServer. The constructor makes
 * a temp folder with two load-point files, writes a definitions file that lists the hash of one of
 * them, and sets three environment variables that point the engine at these paths. Each test hands
 * a static method to domain.Run. That method first calls StartQuietRun, then stores its findings
 * with SettingsDomain.Set, and the test reads them back through the domain's indexer after Run
 * returns. Values going in travel the other way: the test stores them with the indexer, and the
 * code inside reads them with AppDomain.GetData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Os;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The threat scan (started by ScThreatScan) on the scan engine stand-in
    /// (stubs/SmrEngine, loaded as SMRDll.dll) and the reputation stand-in (stubs/RepServer).
    /// The engine is handed the files of a load-point folder (SMRSTANDIN_LOADPOINTS); its
    /// definitions (SMRSTANDIN_DEFS) name one of them as a risk. The program reads its settings
    /// once a process, so each scan runs in an app domain whose config file points the
    /// ReputationServer, CedServer and TelemetryUrl settings at 127.0.0.1.
    /// </summary>
    [Collection("App.Current")]
    public class ThreatScanTests : IDisposable
    {
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "Part022_" + Guid.NewGuid().ToString("N"));
        readonly string _LoadPoints, _Bad, _Good;
        /// <summary>
        /// One telemetry server per test instance. Its port is passed to every ScanDomain the test
        /// builds, and the server is disposed with the class.
        /// </summary>
        readonly TelemetryServer _Telemetry = new TelemetryServer();

        public ThreatScanTests()
        {
            _LoadPoints = Path.Combine(_Dir, "loadpoints");
            Directory.CreateDirectory(_LoadPoints);
            _Good = Path.Combine(_LoadPoints, "helper.exe");
            _Bad = Path.Combine(_LoadPoints, "dropper.exe");
            File.WriteAllText(_Good, "an ordinary program");
            File.WriteAllText(_Bad, "a program the definitions know as bad");
            // The hash is taken from the bytes just written, so the bad file must be written
            // first. The definitions then match dropper.exe and not helper.exe.
            File.WriteAllText(Path.Combine(_Dir, "defs.txt"), Sha256(_Bad) + " 4711\n");
            // Environment variables belong to the whole process, so the scan domains created later
            // in the tests see these values.
            Environment.SetEnvironmentVariable("SMRSTANDIN_LOADPOINTS", _LoadPoints);
            Environment.SetEnvironmentVariable("SMRSTANDIN_DEFS", Path.Combine(_Dir, "defs.txt"));
            Environment.SetEnvironmentVariable("SMRSTANDIN_QUARANTINE", Path.Combine(_Dir, "quarantine"));
        }

        public void Dispose()
        {
            _Telemetry.Dispose();
            // The recursive delete also removes the quarantine folder and any undo file that the
            // remove test wrote under the same folder.
            Directory.Delete(_Dir, true);
        }

        static string Sha256(string path)
        {
            // BitConverter gives dash-separated upper-case pairs: bytes AB 01 become "AB-01", and
            // removing the dashes and lowering the case gives "ab01". This is the form written to
            // the definitions and reputation data files.
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>An app domain whose settings point the servers at 127.0.0.1.</summary>
        static SettingsDomain ScanDomain(int telemetryPort, int repPort)
        {
            return new SettingsDomain("Part022", SettingsDomain.PingsTo(telemetryPort, "ReputationServer", "127.0.0.1:" + repPort));
        }

        // ---- code that runs inside the scan domain ----

        static void StartQuietRun()
        {
            CmdLine cmdline = Program.Start(new[] { "/quite", "/ts" });
            SymHelpProperties.Current.IsSilent = true;      // as Program.CollectSilent sets it, with its start-up
            new StartupSymHelp(cmdline).Init();
            SdbFile sdb = SdbFile.Create();
            UserSdb.Current.Sdb = sdb;
            // The same four file-system implementations are registered under both translation
            // contexts, so a lookup through either context resolves.
            foreach (var context in new[] { TranslationContext.Sdb, TranslationContext.CacheDb })
            {
                SdFactory.Register<IFileInfoCollector, FileInfoCollector>(context);
                SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(context);
                SdFactory.Register<IDirectoryInfo, Alvovio.Diag.Os.DirectoryInfo>(context);
                SdFactory.Register<IFileVersion, FileVersion>(context);
            }
        }

        static List<string> Column(string table, Field field, Field where = null, string equals = null)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            using (var sql = new Sql(db, table))
            {
                sql.AddFields(field);
                if (where != null)
                    sql.Where.And(where, SqlWhere.Operator.Equals, equals);
                // Each selected value is turned to text with Convert.ToString, so a database null
                // comes back as an empty string. The filter is applied only when a where field is
                // given.
                return sql.ExecuteRows().Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])).ToList();
            }
        }

        /// <summary>Waits for the scan's completion event; gives the result.</summary>
        static FinalResultType WaitForScan(SdAction start)
        {
            var done = new ManualResetEvent(false);
            FinalResultType result = FinalResultType.NoReport;
            // The handler keeps the result and signals the event. It may run on another thread;
            // result is read only after WaitOne returns.
            SmrScanBase.SmrScanCompleteHandler handler = delegate (FinalResultType type, Exception ex) { result = type; done.Set(); };
            // Subscribed before start runs, so a completion raised during start itself is not
            // missed.
            ThreatScan.Current.ScanComplete += handler;
            try
            {
                start();
                Assert.True(done.WaitOne(TimeSpan.FromMinutes(3)), "the scan did not finish");
            }
            finally
            {
                // Unsubscribed in every case because ThreatScan.Current outlives the call.
                // RemoveAndRestore waits twice, and without this the first handler would still be
                // attached during the second wait.
                ThreatScan.Current.ScanComplete -= handler;
            }
            return result;
        }

        static void QuietThreatScan()
        {
            StartQuietRun();
            // There is no wait here: the reads below run as soon as DirectCmd returns and expect
            // the scan's rows to be written by then.
            new ScThreatScan().DirectCmd(new ObjectName("Part022"));
            SettingsDomain.Set("lpfiles", Column(SmrLpFileTbl.ToString(), SmrLpFileTbl.FileName_LTH).ToArray());
            // Reads only the disposition of rows whose Name is dropper.exe. The test expects
            // exactly one such row, and likewise one for helper.exe.
            SettingsDomain.Set("risk", Column(SmrFileTbl.ToString(), SmrFileTbl.SmrDisposition, SmrFileTbl.Name, "dropper.exe").ToArray());
            SettingsDomain.Set("ok", Column(SmrFileTbl.ToString(), SmrFileTbl.SmrDisposition, SmrFileTbl.Name, "helper.exe").ToArray());
            SettingsDomain.Set("reps", Column(SmrRepTbl.ToString(), SmrRepTbl.RepI).ToArray());
            SettingsDomain.Set("completed", ThreatScanSettings.Current.ScanLPCompleted);
        }

        static void StartAndCancel()
        {
            StartQuietRun();
            // Applies the command-line options to the scan settings. This is called before
            // StartScan whenever the scan is started directly instead of through ScThreatScan.
            ThreatScanSettings.Current.ConfigureFromCmdLine();
            FinalResultType result = WaitForScan(delegate
            {
                ThreatScan.Current.StartScan();
                // Cancel follows start inside the delegate, so the handler is already attached
                // when the result arrives. The test expects Canceled, with ScanLPCompleted false.
                ThreatScan.Current.CancelScan();
            });
            SettingsDomain.Set("result", result.ToString());
            SettingsDomain.Set("completed", ThreatScanSettings.Current.ScanLPCompleted);
        }

        static void RepDbCheck()
        {
            StartQuietRun();
            // The two availability tests run this with and without a server at the configured
            // port, and expect true and false.
            SettingsDomain.Set("available", SmrScanBase.UpdateIsRepDbAvailable2());
        }

        static void RemoveAndRestore()
        {
            StartQuietRun();
            ThreatScanSettings.Current.ConfigureFromCmdLine();
            // The program list read below is filled by this completed scan.
            Assert.Equal(FinalResultType.ScanCompleted, WaitForScan(ThreatScan.Current.StartScan));

            // Save the risks the engine recommends removing to the session's undo file, then remove
            // them, as the threat page does (ThreatListRemoveHandler: Action Save, then Remediate).
            SmrProgramList found = ThreatScan.Current.SmrProgramList;
            // First pass: risks recommended for remediation are marked Save and every other
            // program NoChange, so only those risks go into the undo file.
            foreach (SmrProgram program in found)
                program.Action = program.RecommendedAction == RecommendedAction.Remediate ? SmrAction.Save : SmrAction.NoChange;
            string undo = Path.Combine((string)AppDomain.CurrentDomain.GetData("dir"), "undo.smr");
            ThreatScan.Current.Smr.SaveUndoInfo(found, undo);
            // The second pass turns each Save into Remediate, so Remove acts on exactly the
            // programs whose undo information was saved.
            foreach (SmrProgram program in found)
                program.Action = program.Action == SmrAction.Save ? SmrAction.Remediate : SmrAction.NoChange;
            // Remove also ends with the completion event, so the same wait is reused. Its result
            // is not checked, only that the bad file is gone afterwards.
            WaitForScan(ThreatScan.Current.Remove);
            SettingsDomain.Set("afterRemove", File.Exists((string)AppDomain.CurrentDomain.GetData("bad")));

            // Restore them from the saved session, as the previous-sessions page does.
            SmrProgramList saved = ThreatScan.Current.Smr.DeserializePrograms(undo);
            foreach (SmrProgram program in saved)
                program.Action = SmrAction.Quarantine;
            ThreatScan.Current.Smr.RestorePrograms(saved);
            SettingsDomain.Set("saved", saved.Select(p => p.Target).ToArray());
            SettingsDomain.Set("afterRestore", File.Exists((string)AppDomain.CurrentDomain.GetData("bad")));
        }

        // ---- tests ----

        [Fact]
        public void QuietThreatScanWritesLoadPointsRisksAndReputation()
        {
            string data = Path.Combine(_Dir, "rep.txt");
            // The data file lists only the good file's hash. The test still expects both hashes to
            // be queried, so every file found is looked up whether or not the server knows it.
            File.WriteAllText(data, Sha256(_Good) + " 90 2014-05-06 6 1\n");
            using (var rep = new RepServer(data))
            using (var domain = ScanDomain(_Telemetry.Port, rep.Port))
            {
                domain.Run(QuietThreatScan);

                Assert.Contains("helper.exe", (string[])domain["lpfiles"]);
                Assert.Contains("dropper.exe", (string[])domain["lpfiles"]);
                Assert.Equal(new[] { ProgramDisposition.PresumedSuspiciousCanRemove.ToString() }, (string[])domain["risk"]);
                Assert.Equal(new[] { ProgramDisposition.Ok.ToString() }, (string[])domain["ok"]);
                Assert.True((bool)domain["completed"]);
                // The files found were looked up at the reputation stand-in and their answers stored.
                Assert.Contains(Sha256(_Good), rep.Queried, StringComparer.OrdinalIgnoreCase);
                Assert.Contains(Sha256(_Bad), rep.Queried, StringComparer.OrdinalIgnoreCase);
                Assert.NotEmpty((string[])domain["reps"]);
            }
        }

        [Fact]
        public void CancelScanStopsTheScanBeforeItCompletes()
        {
            using (var domain = ScanDomain(_Telemetry.Port, HttpStandIn.FreePort()))
            {
                domain.Run(StartAndCancel);

                Assert.Equal(FinalResultType.Canceled.ToString(), (string)domain["result"]);
                Assert.False((bool)domain["completed"]);
            }
        }

        [Fact]
        public void ReputationServiceThatAnswersIsAvailable()
        {
            string data = Path.Combine(_Dir, "rep.txt");
            // An empty data file: the server answers with no known hashes, which still counts as
            // available.
            File.WriteAllText(data, "");
            using (var rep = new RepServer(data))
            using (var domain = ScanDomain(_Telemetry.Port, rep.Port))
            {
                domain.Run(RepDbCheck);

                Assert.True((bool)domain["available"]);
                Assert.NotEmpty(rep.Queried);
            }
        }

        [Fact]
        public void ReputationServiceThatDoesNotAnswerIsUnavailable()
        {
            // No server is started on this port, so the reputation check gets no reply.
            using (var domain = ScanDomain(_Telemetry.Port, HttpStandIn.FreePort()))
            {
                domain.Run(RepDbCheck);

                Assert.False((bool)domain["available"]);
            }
        }

        [Fact]
        public void RemovedRiskIsQuarantinedAndRestoredFromTheSavedSession()
        {
            using (var domain = ScanDomain(_Telemetry.Port, HttpStandIn.FreePort()))
            {
                // The temp folder and the bad file's path are handed into the domain, where
                // RemoveAndRestore reads them with AppDomain.GetData.
                domain["dir"] = _Dir;
                domain["bad"] = _Bad;
                domain.Run(RemoveAndRestore);

                Assert.False((bool)domain["afterRemove"]);
                Assert.Equal(new[] { _Bad }, (string[])domain["saved"]);
                Assert.True((bool)domain["afterRestore"]);
                Assert.True(File.Exists(_Good));
                // After restore, the bad file is back with its original content, and the good file
                // was never touched.
                Assert.Equal("a program the definitions know as bad", File.ReadAllText(_Bad));
            }
        }
    }
}
