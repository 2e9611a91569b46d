/*
 * Each test queues a script file in a fresh report database, runs ScriptEngine over the queue, and
 * then counts rows in SdCmdTbl, SdCmdLogTbl and SdProdScriptFileTbl to see what the run did.
 * NewReport, Queue and Count are used in that order: make the report, write one waiting
 * ProductScan with one waiting ScriptFile, then query the result with COUNT(*). One test loads the
 * scan scripts shipped as resources without running them. The last test checks that collecting an
 * unreferenced direct command leaves its parent's Db open. The class is in the "App.Current"
 * collection because the report and engine use process-wide state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The script engine loads a queued XAML script and runs its collector, which writes rows into
    /// a report database made from the template.
    /// </summary>
    [Collection("App.Current")]
    public class ScriptEngineTests
    {
        /// <summary>
        /// One ScViews collector wrapping one os:ViewDirectory element; the first test writes this
        /// text to a temp file and expects a SdCmdTbl row whose Source_LTH contains "ScViews".
        /// </summary>
        const string ViewsScript =
            "<Script xmlns=\"clr-namespace:Alvovio.Diag.Framework;assembly=Alvovio\"" +
            " xmlns:os=\"clr-namespace:Alvovio.Diag.Os;assembly=Alvovio\">" +
            "<Script.Collectors><ScViews><os:ViewDirectory Path=\"Part018/Temp\" DirPath=\"/tmp\" /></ScViews></Script.Collectors>" +
            "</Script>";

        /// <summary>
        /// Each call gives a new SdbFile, so counts taken in one test are not mixed with another
        /// test's rows.
        /// </summary>
        static SdbFile NewReport()
        {
            QuietReport.PingsToClosedPort();

            // Init sets the SQLite factory and registers what SdbFile.Create needs; no command-line option.
            return QuietReport.Start(new string[0]);
        }

        /// <summary>Queues a script file as a product scan does, waiting to run.</summary>
        static void Queue(SdbFile sdb, string resourceFile, string resourceName)
        {
            using (Db db = sdb.OpenDb())
            {
                // Both the scan and its single script file start as WAITING, which is the state
                // the engine picks up.
                var scan = new ProductScan { Title = "Part018_LT", Category = ProdScan.CategoryType.ForSupport, Status = SdProdScanTbl.StatusType.WAITING };
                scan.ScriptFileList.Add(new ScriptFile(resourceFile, resourceName, 0, "", 1) { Status = SdProdScanTbl.StatusType.WAITING });
                scan.Write(db, 0, "MsftOs");
            }
        }

        /// <summary>
        /// Builds a COUNT(*) query over the named table; with a null where every row is counted.
        /// </summary>
        static long Count(SdbFile sdb, string table, SqlWhere where = null)
        {
            using (Db db = sdb.OpenDb())
            using (var sql = new Sql(db, table))
            {
                sql.AddField("COUNT(*)");
                if (where != null) sql.Where = where;
                return sql.ExecuteScalar<long>();
            }
        }

        static long WaitingScriptFiles(SdbFile sdb)
        {
            // StatusI holds the status as an int, so the enum is cast; zero after a run means no
            // queued file was left waiting.
            return Count(sdb, "SdProdScriptFileTbl", new SqlWhere().And("StatusI", SqlWhere.Operator.Equal, (int)SdProdScanTbl.StatusType.WAITING));
        }

        [Fact]
        public void EngineLoadsScriptAndCollectorWritesRows()
        {
            var sdb = NewReport();
            // The "N" format gives 32 hex digits with no hyphens, so each run writes to its own
            // file.
            string script = Path.Combine(Path.GetTempPath(), "Part018_" + Guid.NewGuid().ToString("N") + ".xaml");
            File.WriteAllText(script, ViewsScript);
            try
            {
                // A resource file that does not exist makes the loader read the script from the
                // plain file named by the resource name.
                Queue(sdb, "NoSuchLibrary.dll", script);

                // The assertions read the database as soon as Run returns, so they rely on the
                // queued file having been handled by then.
                ScriptEngine.Current.Run(new ScriptBackgroundWorker());

                // The collector's command row ends with the status its Run returned.
                Assert.Equal(1, Count(sdb, "SdCmdTbl", new SqlWhere()
                    .And("Source_LTH", SqlWhere.Operator.Like, "%ScViews%")
                    .And("RunStatusI", SqlWhere.Operator.Equal, (int)SdCmdTbl.Status.Ok)));
                Assert.True(Count(sdb, "SdCmdLogTbl") > 0);
                // The file's status has moved off WAITING, so a second run would not pick it up
                // again.
                Assert.Equal(0, WaitingScriptFiles(sdb));
            }
            finally
            {
                // Runs even when an assertion throws, so the temp script is not left behind.
                File.Delete(script);
            }
        }

        [Fact]
        public void ScriptThatCannotBeLoadedRunsNoCommandAndIsMarkedCompleted()
        {
            var sdb = NewReport();
            Queue(sdb, "NoSuchLibrary.dll", "Alvovio.Diag.Products.Scripts.NoSuchScript.xaml");
            // Taken before the run because the report may already hold command rows; equality
            // afterwards means the run added none.
            long commands = Count(sdb, "SdCmdTbl");

            ScriptEngine.Current.Run(new ScriptBackgroundWorker());

            Assert.Equal(commands, Count(sdb, "SdCmdTbl"));
            Assert.Equal(0, WaitingScriptFiles(sdb));
        }

        [Fact]
        public void ShippedScanScriptsLoadFromTheProgramsResources()
        {
            Assembly program = typeof(ScriptEngine).Assembly;
            // Each name gives a resource such as "Alvovio.Diag.Products.Scripts.Scan_MsftOs.xaml"
            // for "MsftOs".
            foreach (string name in new[] { "MsftOs", "NAV", "N360", "NIS", "NST", "SEPC", "SelsarexLogs", "Syvenor" })
            {
                using (Stream s = program.GetManifestResourceStream("Alvovio.Diag.Products.Scripts.Scan_" + name + ".xaml"))
                {
                    Assert.NotNull(s);
                    // Load returns an object; the cast throws if the root element is not a Script.
                    var script = (Script)SdXamlReader.Load(s);
                    Assert.NotEmpty(script.Collectors);
                    // Every collector must point back to the script that holds it.
                    Assert.All(script.Collectors, c => Assert.Same(script, c.GetParent()));
                }
                // Each scan script also needs an XML document named after it, e.g. "MsftOs.xml".
                Assert.NotNull(SdResource.GetXmlDocument(program, "Alvovio.Diag.Products.Scripts", name + ".xml"));
            }
        }

        /// <summary>A command holding an open report database, as a parent of a direct command does.</summary>
        class DbCmd : Collector
        {
            public DbCmd(Db db) { Db = db; }
            public override SdCmdTbl.Status Run() { return SdCmdTbl.Status.Ok; }
        }

        /// <summary>
        /// NoInlining keeps the child command inside this method's frame, so once the method
        /// returns no local in the test still refers to it and the GC can collect it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DirectCmdOf(ScriptCmd parent)
        {
            // The child has no Db of its own and is dropped right after SetDirectCmd links it to
            // the parent.
            new DbCmd(null).SetDirectCmd(new ObjectName(), parent);
        }

        [Fact]
        public void CollectedDirectCommandLeavesItsParentsDbOpen()
        {
            using (Db db = NewReport().OpenDb())
            {
                var parent = new DbCmd(db);
                DirectCmdOf(parent);
                // Collecting and then waiting for finalizers lets any finalizer of the dropped
                // child run before the check.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.False(db.IsDisposed);
                // Keeps the parent reachable up to here, so only the child can have been
                // collected.
                GC.KeepAlive(parent);
            }
        }
    }
}
