/*
 * Round-trips a report database through an .sdbz zip archive. A database copied from the template
 * gets a version variable and one key-value row, and is zipped with a Version file. ReportFile
 * then opens the archive, judges its version and copies the database out to a temporary file.
 * Further tests cover an archive with no database and a copy onto a name already taken. The
 * constructor starts the program quietly and sets the database factory from the execution folder
 * and platform.
 */
using System;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// A report database saved as .sdbz (ZipArchive) and opened again (ReportFile).
    /// </summary>
    [Collection("App.Current")]
    public class ReportFileTests : IDisposable
    {
        readonly string _Dir;

        public ReportFileTests()
        {
            Program.Start(new[] { "/quite" });
            Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
            _Dir = Path.Combine(Path.GetTempPath(), "p028_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// A new report database copied from the template (made from the table classes when the
        /// program has none yet), holding one value.
        /// </summary>
        string NewReport()
        {
            string file = Path.Combine(_Dir, "Report.SdDb");
            // Copies the template database to a new file; the two values written next are what the
            // reopened archive must still hold.
            new CopyDatabase { Source = "DalreLinTables.SdDb", Destination = file }.Copy();
            using (var db = new Db(file, new ObjectName("ReportFileTests")))
            {
                DbVar.Set(db, "Version.Sd", "2.1.7", new ObjectName("test"));
                new SdKeyValue("NAV", "Defs", "Rev", "7").Write(db);
            }
            return file;
        }

        [Fact]
        public void ReportSavedAsSdbz_OpensAgainWithItsRows()
        {
            string sdb = NewReport();
            string version = Path.Combine(_Dir, "Version");
            // The text 2.1 in the Version entry is what ReportFile reads as Version21.
            File.WriteAllText(version, "2.1");
            string sdbz = Path.Combine(_Dir, "Saved.sdbz");

            IArchive archive = new ZipArchive(sdbz);
            Assert.True(archive.AddFile(version, null));
            Assert.True(archive.AddFile(sdb, null));

            var report = new ReportFile(sdbz, false);
            Assert.True(report.TryOpenFile());
            Assert.Equal(ReportFile.ReportFileVersion.Version21, report.Version);
            // Extracts the database to a temporary file whose path SdbFileInTemp then gives.
            Assert.True(report.TryCopySdbToTemp(null, false));

            using (var db = new Db(report.SdbFileInTemp, new ObjectName("ReportFileTests")))
            {
                Assert.Equal("2.1.7", DbVar.Get<string>(db, "Version.Sd"));
                Assert.Equal("7", Sql.ExecuteScalar<string>(db, "SELECT Value FROM SdKeyValueTbl WHERE Key = 'Rev'"));
            }
        }

        [Fact]
        public void ArchiveWithoutDatabase_IsInvalid()
        {
            string text = Path.Combine(_Dir, "notes.txt");
            File.WriteAllText(text, "no database here");
            string sdbz = Path.Combine(_Dir, "Empty.sdbz");
            new ZipArchive(sdbz).AddFile(text, null);

            var report = new ReportFile(sdbz, false);
            // With no database in the archive, opening fails and the version stays Invalid.
            Assert.False(report.TryOpenFile());
            Assert.Equal(ReportFile.ReportFileVersion.Invalid, report.Version);
        }

        [Fact]
        public void NewReportDatabase_LeavesTheOneAnotherRunHolds()
        {
            // Two runs started in the same second name their report databases alike.
            string held = Path.Combine(_Dir, "BrileRo_20260101_000000.SdDb");
            File.WriteAllText(held, "another run's report");
            var copy = new CopyDatabase { Source = "DalreLinTables.SdDb", Destination = held };
            // The destination already exists, so Copy writes elsewhere. The held file keeps its
            // text, and copy.Destination afterwards names a new report database whose SdProdTbl is
            // empty.
            copy.Copy();

            Assert.Equal("another run's report", File.ReadAllText(held));
            using (var db = new Db(copy.Destination, new ObjectName("ReportFileTests")))
                Assert.Equal(0L, Sql.ExecuteScalar<long>(db, "SELECT COUNT(*) FROM SdProdTbl"));
        }
    }
}
