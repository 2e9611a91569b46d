/*
 * Each test copies a report database into its own temporary folder, seeds three key/value rows,
 * runs one SQL finding through a PsFindingList and checks the status the finding ends with. Rows
 * returned mean Failed, with the rows kept on the SqlFinding. No rows means Ok. SQL that cannot
 * run means NoData with no detailed table, not an exception.
 */
using System;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PS;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// SQL-driven findings run over a report database the test fills.
    /// </summary>
    [Collection("App.Current")]
    public class FindingTests : IDisposable
    {
        readonly string _Dir;
        readonly Db _Db;

        public FindingTests()
        {
            Program.Start(new[] { "/quite" });
            Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
            // xUnit builds a new instance for every test, so the Guid gives each test its own
            // folder and its own copy of the database, and Dispose removes it.
            _Dir = Path.Combine(Path.GetTempPath(), "p028_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
            string file = Path.Combine(_Dir, "Report.SdDb");
            // Tests write into the copy, never into the source database.
            new CopyDatabase { Source = "DalreLinTables.SdDb", Destination = file }.Copy();
            _Db = new Db(file, new ObjectName("FindingTests"));
            // NAV and SEP both get a Date row with different values, so a query filtered on
            // Product shows which product was substituted.
            new SdKeyValue("NAV", "Defs", "Date", "2020-01-01").Write(_Db);
            new SdKeyValue("NAV", "Defs", "Rev", "7").Write(_Db);
            new SdKeyValue("SEP", "Defs", "Date", "2026-01-01").Write(_Db);
        }

        public void Dispose()
        {
            _Db.Dispose();
            // A folder that cannot be deleted is ignored, so cleanup never fails a test.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        static PsFinding SqlFinding(string sql)
        {
            var finding = new PsFinding
            {
                SectionTitle = "Old definitions",
                Severity = PsFinding.Rating.High,
                DisplayPsFinding = new PsSqlFinding { Finding = new SqlFinding { Sql = sql } },
            };
            // The SQL refers to {Prod}, and this insert string fills it with NAV. "Product =
            // '{Prod}' AND Key = 'Date'" then matches only the 2020-01-01 row and not SEP's
            // 2026-01-01 row.
            finding.InsertStrings.Add(new DbQueryInsertString { Key = "Prod", Content = "NAV" });
            return finding;
        }

        [Fact]
        public void SqlFinding_RowsFound_FailsAndShowsThem()
        {
            var finding = SqlFinding("SELECT Key, Value FROM SdKeyValueTbl WHERE Product = '{Prod}' AND Key = 'Date'");
            var list = new PsFindingList();
            list.Findings.Add(finding);
            list.RunFindings(_Db);

            Assert.Equal(PsFinding.StatusType.Failed, finding.Status);
            var table = finding.Report.DetailedFindings;
            Assert.NotNull(table);
            var sqlFinding = ((PsSqlFinding)finding.DisplayPsFinding).Finding;
            // Exactly one row is expected, which shows {Prod} was replaced by NAV before the query
            // ran.
            Assert.Equal("2020-01-01", Assert.Single(sqlFinding.Tests.Rows.Cast<System.Data.DataRow>())["Value"]);
            // The run is logged with its section title.
            Assert.Equal(1, Sql.ExecuteScalar<int>(_Db, "SELECT COUNT(*) FROM SdCmdLogTbl WHERE Entry_LTH = 'SectionTitle: Old definitions'"));
        }

        [Fact]
        public void SqlFinding_NoRows_IsOk()
        {
            var finding = SqlFinding("SELECT Key FROM SdKeyValueTbl WHERE Product = '{Prod}' AND Key = 'Missing'");
            var list = new PsFindingList();
            list.Findings.Add(finding);
            list.RunFindings(_Db);

            Assert.Equal(PsFinding.StatusType.Ok, finding.Status);
        }

        [Fact]
        public void SqlFinding_QueryThatCannotRun_IsNoData()
        {
            // The table does not exist, so the query fails and the finding reports NoData rather
            // than Ok or Failed.
            var finding = SqlFinding("SELECT Nothing FROM NoSuchTbl");
            var list = new PsFindingList();
            list.Findings.Add(finding);
            list.RunFindings(_Db);

            Assert.Equal(PsFinding.StatusType.NoData, finding.Status);
            Assert.Null(finding.Report.DetailedFindings);
        }
    }
}
