/*
 * Checks the databases that CreateShippedDatabases writes into a folder, and the rows the table
 * classes write into the report database it makes. The constructor points the static Db.DbFactory
 * at SQLite and makes a new folder under the temp path. xUnit builds a new instance for each test,
 * so every test writes its own copies, and Dispose removes them. The report database is opened as
 * DbLang to read texts, and as Db to write and look up report, row and license records.
 */
using System;
using System.IO;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The databases shipped beside the program, and report rows written through the table
    /// classes, on SQLite files each test creates.
    /// </summary>
    public class ShippedDbAndRowTests : IDisposable
    {
        /// <summary>
        /// One folder per instance, named with a dashless Guid so that separate runs do not share
        /// files.
        /// </summary>
        readonly string _Dir;

        public ShippedDbAndRowTests()
        {
            // Set before any database is opened. The factory is static, so it stays set for every
            // later test in the process.
            Db.DbFactory = new DbFactory.SQLiteFactory();
            _Dir = Path.Combine(Path.GetTempPath(), "fw2test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            // Any failure to delete is swallowed, so teardown cannot fail a test that passed.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        [Fact]
        public void CreateShippedDatabases_MakesReportTemplate_AndLanguageDbWithEnglishTexts()
        {
            Assert.Equal(CreateDb.Status.Ok, CreateDb.CreateShippedDatabases(typeof(SdVarTbl).Assembly.Location, _Dir));

            using (var db = new DbLang(Path.Combine(_Dir, "DalreLinTables.SdDb"), new ObjectName("test")))
            {
                Assert.True(db.IsValidTable("SdRptTbl"));
                Assert.True(db.IsValidTable("Blobs"));
                // A report made from the template carries the texts too.
                Assert.Equal("Microsoft Windows", new LtString("MsftOs_LT", "en", db).Text);
            }
            using (var lang = new DbLang(Path.Combine(_Dir, "SdLang.SdDb"), new ObjectName("test")))
            {
                Assert.True(lang.IsValidTable("LangStrTbl"));
                // The language database has the text table but no report tables, which is how
                // these checks tell the two files apart.
                Assert.False(lang.IsValidTable("SdRptTbl"));
                Assert.Equal("Microsoft Windows", new LtString("MsftOs_LT", "en", lang).Text);
                // An id with no text comes back as it is.
                Assert.Equal("NoSuchText_LT", new LtString("NoSuchText_LT", "en", lang).Text);
            }
        }

        [Fact]
        public void Blob_AccentedAnsiText_IsNotTakenForUtf8()
        {
            // "café au lait" in code page 1252: the é byte is followed by a space, not a continuation.
            byte[] ansi = { 0x63, 0x61, 0x66, 0xE9, 0x20, 0x61, 0x75, 0x20, 0x6C, 0x61, 0x69, 0x74 };

            // Only UTF8 is ruled out; any other EncodingType that the detection returns passes.
            Assert.NotEqual(Blob.EncodingType.UTF8, Blob.DetectEncoding(ansi));
        }

        [Fact]
        public void SdRpt_LookupBySource_AndDeleteRemovesItsRows()
        {
            CreateDb.CreateShippedDatabases(typeof(SdVarTbl).Assembly.Location, _Dir);
            using (var db = new Db(Path.Combine(_Dir, "DalreLinTables.SdDb"), new ObjectName("test")))
            {
                var source = new ObjectName("Rpt.Disk");
                new SdRpt { Source = source, ShortName = "Os", ForProduct = "Os", Status = SdRptTbl.StatusType.Warning, Title = "Disk_LT" }.Write(db);
                new SdRow(source, SdRptTbl.StatusType.Warning, 7).Write(db);
                // A second report marked DoNotDisplay. Once the Warning report is deleted, only
                // this one is left and AreReportsDisplayed must be false, so DoNotDisplay reports
                // do not count as displayed.
                new SdRpt { Source = new ObjectName("Rpt.Hidden"), Status = SdRptTbl.StatusType.DoNotDisplay }.Write(db);

                var rpt = SdRpt.Lookup(db, source);
                Assert.Equal(SdRptTbl.StatusType.Warning, rpt.Status);
                Assert.Equal("Disk_LT", rpt.Title);
                Assert.True(SdRpt.AreReportsDisplayed(db));
                Assert.Null(SdRpt.Lookup(db, new ObjectName("Rpt.None")));

                SdRpt.Delete(db, rpt);
                Assert.Null(SdRpt.Lookup(db, source));
                // Delete also removed the row written for the same source: no row of any report is
                // left in SdRowTbl.
                Assert.Equal(0, Sql.ExecuteScalar<int>(db, "SELECT COUNT(*) FROM SdRowTbl"));
                Assert.False(SdRpt.AreReportsDisplayed(db));
            }
        }

        [Fact]
        public void License_PerpetualIsLaterThanDated_AndCollectedBySerial()
        {
            var perpetual = new License { Product = "P", SerialNumber = "S1", StartDate = DateTime.Today.AddDays(-1) };
            // With no EndDate, the first license is perpetual. The second ended two days ago with
            // a five-day grace period. The asserts below hold when grace ends at EndDate plus
            // GracePeriod days, which is today plus three: so grace has not ended before today,
            // but has ended before today plus four.
            var expired = new License { Product = "P", SerialNumber = "S2", StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today.AddDays(-2), GracePeriod = 5 };
            Assert.True(perpetual.IsActive);
            Assert.False(expired.IsActive);
            Assert.False(expired.GraceEndedEarlierThan(DateTime.Today));
            Assert.True(expired.GraceEndedEarlierThan(DateTime.Today.AddDays(4)));
            // The perpetual license counts as expiring later than a dated one, and a null argument
            // yields the other license.
            Assert.Same(perpetual, License.LaterExpirationOf(expired, perpetual));
            Assert.Same(expired, License.LaterExpirationOf(null, expired));

            CreateDb.CreateShippedDatabases(typeof(SdVarTbl).Assembly.Location, _Dir);
            using (var db = new Db(Path.Combine(_Dir, "DalreLinTables.SdDb"), new ObjectName("test")))
            {
                Assert.False(expired.IsCollected(db));
                expired.WriteAndUpdateSummary(db);
                Assert.True(expired.IsCollected(db));
                // Single holds because only the expired license was written; the perpetual one
                // exists only in memory.
                var read = License.LookupList(db).Single();
                Assert.Equal(expired.EndDate, read.EndDate);
                Assert.Equal(5, read.GracePeriod);
            }
        }
    }
}
