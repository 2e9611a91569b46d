/*
 * Tests that run system collectors directly against a new report database from QuietReport.Start,
 * then read back what they wrote through Sql queries, SdVar or lookups. The constructor registers
 * the file-information classes before any collector runs. The process tests start a child sleep so
 * that a known process id must show up, and kill it in finally. The other tests cover loopback
 * ping, path MTU, the WinForms facts, the stored mini-filter views, the install date of an OS
 * update and a gpresult script placed first on PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;
using FieldValue = Alvovio.Diag.Framework.FieldValue;
using Process = System.Diagnostics.Process;

namespace Alvovio.Tests
{
    /// <summary>
    /// The system collectors that have a managed path: processes, ping statistics
    /// (to this machine only) and the WinForms system facts, into a report made from the
    /// template.
    /// </summary>
    [Collection("App.Current")]
    public class OsCollectorTests
    {
        readonly SdbFile _Sdb;

        public OsCollectorTests()
        {
            _Sdb = QuietReport.Start();
            // Both the Sdb and the CacheDb context get the same four registrations.
            foreach (var context in new[] { TranslationContext.Sdb, TranslationContext.CacheDb })
            {
                SdFactory.Register<IFileInfoCollector, FileInfoCollector>(context);
                SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(context);
                SdFactory.Register<IDirectoryInfo, Alvovio.Diag.Os.DirectoryInfo>(context);
                SdFactory.Register<IFileVersion, FileVersion>(context);
            }
        }

        /// <summary>The table of a row class of Alvovio.Diag.Tables (its TableRow base names it).</summary>
        static string TableOfRow(string rowClass)
        {
            // With throwOnError true, a misspelled row class throws here instead of giving null.
            Type row = typeof(SdVarTbl).Assembly.GetType("Alvovio.Diag.Tables." + rowClass, true);
            // Climbs until the direct base is generic; that base's second type argument is taken
            // as the table class.
            while (!row.BaseType.IsGenericType)
                row = row.BaseType;
            Type table = row.BaseType.GetGenericArguments()[1];
            // Asks for the table type's static parameterless ToString, not the instance ToString
            // inherited from object; Type.EmptyTypes selects that overload exactly.
            return (string)table.GetMethod("ToString", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null).Invoke(null, null);
        }

        /// <summary>
        /// Opens its own Db for each call and disposes the Sql and the Db before returning; callers
        /// read the columns by position, in the order the fields were passed.
        /// </summary>
        DataTable Rows(string table, params Field[] fields)
        {
            using (Db db = _Sdb.OpenDb())
            using (var sql = new Sql(db, table))
            {
                sql.AddFields(fields);
                return sql.ExecuteRows();
            }
        }

        /// <summary>A process of the test's own, so no earlier run has seen its id.</summary>
        static Process StartSleep()
        {
            // UseShellExecute false runs sleep straight from PATH; 60 seconds outlasts the
            // collector run, and each test kills the child itself.
            return Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
        }

        [Fact]
        public void RunningProcessesAreListedWithTheirNames()
        {
            using (Process child = StartSleep())
            {
                try
                {
                    // ProcessList is left empty here; the next test fills it to narrow what is
                    // collected.
                    new ScProcessAll().DirectCmd(new ObjectName("Part015"));

                    DataTable rows = Rows(ProcessTbl.ToString(), ProcessTbl.ProcessID_LTH, ProcessTbl.ProcessName_LTH);
                    Assert.Contains(rows.Rows.Cast<DataRow>(), r => Convert.ToInt32(r[0]) == child.Id && Convert.ToString(r[1]) == "sleep");
                }
                finally
                {
                    child.Kill();
                }
            }
        }

        [Fact]
        public void ProcessListLimitsTheProcessesCollected()
        {
            using (Process child = StartSleep())
            {
                try
                {
                    var collector = new ScProcessAll();
                    // The filter is upper case while the stored name is lower case, so it must
                    // match regardless of case; Assert.All below checks that no other process was
                    // stored.
                    collector.ProcessList.Add(new ScProcess { Name = "SLEEP" });
                    collector.DirectCmd(new ObjectName("Part015"));

                    DataTable rows = Rows(ProcessTbl.ToString(), ProcessTbl.ProcessID_LTH, ProcessTbl.ProcessName_LTH);
                    Assert.Contains(rows.Rows.Cast<DataRow>(), r => Convert.ToInt32(r[0]) == child.Id);
                    Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal("sleep", Convert.ToString(r[1])));
                }
                finally
                {
                    child.Kill();
                }
            }
        }

        [Fact]
        public void PingToThisMachineIsRecorded()
        {
            // Only the loopback address, so nothing outside this machine is pinged.
            new ScPingStat { Addresses = "127.0.0.1" }.DirectCmd(new ObjectName("Part015"));

            using (Db db = _Sdb.OpenDb())
            {
                // The PingStat table name is found by reflection, and SELECT * lets the address be
                // found in any column.
                DataTable rows = Sql.ExecuteRows(db, "SELECT * FROM " + TableOfRow("PingStat"));
                Assert.Equal(1, rows.Rows.Count);
                Assert.Contains("127.0.0.1", rows.Rows[0].ItemArray.Select(v => Convert.ToString(v)));
            }
        }

        [Fact]
        public void PathMtuAbovePingPayloadLimitIsStoredAsFailed()
        {
            // A ping carries at most 65500 bytes, so the first probe fails before anything is sent.
            new ScPathMTUDiscovery { TargetName = "Part015", MaxPacketByteSize = 70000 }.DirectCmd(new ObjectName("Part015"));

            // The failure is read from the command table's RunStatusI; Contains rather than
            // Single, so rows of other commands do not matter.
            DataTable rows = Rows(SdCmdTbl.ToString(), SdCmdTbl.RunStatusI);
            Assert.Contains(rows.Rows.Cast<DataRow>(), r => Convert.ToInt32(r[0]) == (int)SdCmdTbl.Status.Failed);
        }

        [Fact]
        public void SystemInformationStoresTheWinFormsFactsAndTheirSummary()
        {
            // false selects the full property read; ComputerName is checked both as a WinForm var
            // and through the SystemInformation summary.
            new ScSystemInformation(false).DirectCmd(new ObjectName("Part015"));

            using (Db db = _Sdb.OpenDb())
            {
                Assert.Equal(Environment.MachineName, SdVar.Get<string>(db, "ComputerName", SdVarTbl.VarType.WinForm));
                Assert.Equal(Environment.MachineName, Alvovio.Diag.Os.SystemInformation.Lookup(db, App.Current.ExecutionDir).ComputerName);
            }
            DataTable rows = Rows(SdVarTbl.ToString(), SdVarTbl.Name);
            // CaretBlinkTime stands for the properties outside the named set: present after this
            // run, absent after the run with true.
            Assert.Contains(rows.Rows.Cast<DataRow>(), r => Convert.ToString(r[0]) == "CaretBlinkTime");
        }

        [Fact]
        public void SystemInformationOnLinuxReadsOnlyTheNamedProperties()
        {
            // true selects the read of the named properties only; UserName is one of them.
            new ScSystemInformation(true).DirectCmd(new ObjectName("Part015"));

            using (Db db = _Sdb.OpenDb())
                Assert.Equal(Environment.UserName, SdVar.Get<string>(db, "UserName", SdVarTbl.VarType.WinForm));
            DataTable rows = Rows(SdVarTbl.ToString(), SdVarTbl.Name);
            Assert.DoesNotContain(rows.Rows.Cast<DataRow>(), r => Convert.ToString(r[0]) == "CaretBlinkTime");
        }

        [Fact]
        public void MiniFilterViewsShowFilterAndInstanceRowsApart()
        {
            using (Db db = _Sdb.OpenDb())
            {
                new MiniFilter { FilterType = MiniFilterTbl.FilterType.MiniFilter, Name = "flt" }.Write(db);
                new MiniFilter { FilterType = MiniFilterTbl.FilterType.Instance, Name = "flt", InstanceName = "flt Instance" }.Write(db);
                // WriteViews is not public, so it is invoked by reflection on a new instance with
                // the open db.
                typeof(ScMiniFilterInformation).GetMethod("WriteViews", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new ScMiniFilterInformation(), new object[] { db });

                // Each view must return exactly one of the two rows written above, so the filter
                // and its instance are shown apart.
                foreach (string view in new[] { "Filters_LT", "Instances_LT" })
                {
                    // The view is found by its path under SymDiag; its XmlObject is a serialized
                    // SqlSelectSerialize that holds the select text and its parameter values.
                    SdViewPath path = SdViewPath.Lookup(db, "SymDiag", @"Os_LT\Info_LT\MiniFilters_LT\" + view);
                    string xml = SdView.Lookup(db, new SqlWhere().And(SdViewTbl.RowId, SqlWhere.Operator.Equal, path.ViewRowId)).XmlObject;
                    var select = (SqlSelectSerialize)new XmlSerializer(typeof(SqlSelectSerialize)).Deserialize(new StringReader(xml));
                    var parameters = new List<KeyValuePair<string, FieldValue>>();
                    // Each stored value becomes a FieldValue named @p0, @p1 and so on by its
                    // position, and the list goes with the select text to SqlDataTable.
                    foreach (object value in select.Parameters)
                    {
                        var fv = FieldValue.From(value);
                        fv.ParamName = "@p" + parameters.Count;
                        parameters.Add(new KeyValuePair<string, FieldValue>(fv.ParamName, fv));
                    }
                    Assert.Equal(1, db.SqlDataTable(select.Select, parameters).Rows.Count);
                }
            }
        }

        [Fact]
        public void StoredOsUpdateIsLookedUpWithItsInstallDate()
        {
            using (Db db = _Sdb.OpenDb())
            {
                using (var sql = new Sql<MSIOsUpdatesTbl>(db))
                {
                    // The install date is stored as yyyyMMdd text; LookupUpdates must turn it into
                    // the DateTime built in the assertion.
                    sql.AddField(MSIOsUpdatesTbl.PatchID_LTH, "KB123");
                    sql.AddField(MSIOsUpdatesTbl.InstalledOn_LTH, "20120315");
                    sql.Insert(DbException.Throw.Yes);
                }
                Assert.Equal(new DateTime(2012, 3, 15), OSUpdatesInfo.LookupUpdates(db).m_install_date);
            }
        }

        [Fact]
        public void GroupPolicyHtmlReportInThePrivateTempDirIsAccepted()
        {
            // A gpresult of the test's own writes the report to the file named after /h.
            string dir = Path.Combine(Path.GetTempPath(), "gpresult_" + Guid.NewGuid().ToString("N"));
            // A folder unique to this run, so repeated or parallel runs never share a tool or a
            // report.
            Directory.CreateDirectory(dir);
            string tool = Path.Combine(dir, "gpresult.exe");
            // A shell script under the Windows tool name, and chmod makes it runnable, so starting
            // gpresult on this platform reaches the script.
            File.WriteAllText(tool, "#!/bin/sh\necho '<html>policy</html>' > \"$2\"\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // ':' is the Unix PATH separator; putting this folder first makes the script win over
            // any real gpresult, and the finally block restores PATH and deletes the folder.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                // RunBackground returns the command status itself, so no database row is read.
                Assert.Equal(SdCmdTbl.Status.Successful, new ScGroupPolicyHtml().RunBackground());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}
