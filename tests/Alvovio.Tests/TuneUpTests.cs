/*
 * Drives the tune-up cleanup against a user profile built in a temp folder. It covers the view
 * model's scan and clean commands, the summary item that deletes and counts, the file scanner's
 * masks, the SQLite history cleaner, and the HTML report. The constructor starts a quiet run with
 * a new report database, then redirects the temp, local and roaming folders through environment
 * variables, keeping each old value. Dispose puts the old values back and deletes the profile.
 * Scanners and the view model are made inside each test, after the redirection is in place.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools;
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The computer tune-up of the agent tools on a user profile the test makes: the user's temp
    /// folder (%temp%), local application data (Firefox's cache) and roaming application data
    /// (Firefox's profile SQLite files) point into it. Pings go to a closed port on this machine.
    /// </summary>
    [Collection("App.Current")]
    public class TuneUpTests : IDisposable
    {
        readonly string _Profile;
        readonly string _Temp;
        readonly string _FirefoxLocal;
        readonly string _FirefoxRoaming;
        /// <summary>
        /// Holds the previous value of each changed variable, or null for one that was unset.
        /// Setting null back in Dispose removes that variable again.
        /// </summary>
        readonly Dictionary<string, string> _SavedEnvironment = new Dictionary<string, string>();

        public TuneUpTests()
        {
            QuietReport.PingsToClosedPort();

            new Alvovio.Help.StartupSymHelp(Program.Start(new[] { "/quite" })).Init();
            SdMessageBox.IsDisplayedByConsole = true;
            var sdb = SdbFile.Create();
            // SdbFile.Create can give null, and the run goes on only with a report database set as
            // the user's current one.
            Assert.NotNull(sdb);
            UserSdb.Current.Sdb = sdb;

            _Profile = Path.Combine(Path.GetTempPath(), "Part012Profile" + Guid.NewGuid().ToString("N"));
            _Temp = Path.Combine(_Profile, "Temp");
            string local = Path.Combine(_Profile, "Local");
            string roaming = Path.Combine(_Profile, "Roaming");
            // The code names these folders with Windows separators; on this system each is one
            // folder name, the same one the code looks for.
            _FirefoxLocal = Path.Combine(local, @"Mozilla\Firefox\Profiles", "p012.default-release");
            _FirefoxRoaming = Path.Combine(roaming, @"Mozilla\Firefox\Profiles", "p012.default-release");
            Directory.CreateDirectory(Path.Combine(_Temp, "sub"));
            Directory.CreateDirectory(Path.Combine(_FirefoxLocal, "cache2"));
            Directory.CreateDirectory(_FirefoxRoaming);

            SetEnvironment("temp", _Temp);
            // On Unix the runtime resolves local application data from XDG_DATA_HOME and roaming
            // application data from XDG_CONFIG_HOME, so these two point into the profile.
            SetEnvironment("XDG_DATA_HOME", local);
            SetEnvironment("XDG_CONFIG_HOME", roaming);
        }

        void SetEnvironment(string name, string value)
        {
            // The old value is kept under the name. Each name is set only once here; a second call
            // with the same name would keep the test's own value instead of the original.
            _SavedEnvironment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        public void Dispose()
        {
            foreach (var saved in _SavedEnvironment)
                Environment.SetEnvironmentVariable(saved.Key, saved.Value);
            Directory.Delete(_Profile, true);
        }

        static void WriteFile(string path, int size)
        {
            // Zero-filled files: only the sizes matter, since the totals below add them up.
            File.WriteAllBytes(path, new byte[size]);
        }

        void MakeProfileFiles()
        {
            // Temp gets 100 + 50 = 150 bytes in two files to clean, plus a 7-byte report file that
            // must be left out. The browser folders get 10 + 20 + 5 = 35 bytes in three files.
            WriteFile(Path.Combine(_Temp, "a.tmp"), 100);
            WriteFile(Path.Combine(_Temp, "sub", "b.log"), 50);
            WriteFile(Path.Combine(_Temp, "report.SdDb"), 7);          // the tool's own report files stay
            WriteFile(Path.Combine(_FirefoxLocal, "cache2", "e1"), 10);
            WriteFile(Path.Combine(_FirefoxLocal, "cache2", "e2"), 20);
            WriteFile(Path.Combine(_FirefoxRoaming, "places.sqlite-wal"), 5);
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls up to 300 times at 100 ms, about 30 seconds, then checks the condition once
            // more so that a timeout fails the test.
            for (int i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>Chooses only these leaves of the cleanup menu.</summary>
        static void Choose(CtuCleanupVM vm, params Guid[] categories)
        {
            // Top-level items are cleared first, then each leaf is set by its category, so leaves
            // outside the given categories end up unselected.
            foreach (var top in vm.MenuItems)
                top.IsSelected = false;
            foreach (var item in Leaves(vm.MenuItems))
                item.IsSelected = categories.Contains(item.Category);
        }

        static IEnumerable<CtuTreeViewItem> Leaves(IEnumerable<CtuTreeViewItem> items)
        {
            foreach (var item in items)
            {
                // An item with a null or empty SubMenuItems list is a leaf. Other items are walked
                // depth-first, keeping the menu's order.
                if (item.SubMenuItems == null || item.SubMenuItems.Count == 0)
                    yield return item;
                else
                    foreach (var leaf in Leaves(item.SubMenuItems))
                        yield return leaf;
            }
        }

        [Fact]
        public void ScanTotalsTheProfileCleanDeletesWhatIsChosenAndTheReportListsIt()
        {
            MakeProfileFiles();
            var vm = new CtuCleanupVM();
            // TempFiles and FirefoxCache are Guid categories, matched against each leaf's
            // Category.
            Choose(vm, CleanupItemScanner.TempFiles, CleanupItemScanner.FirefoxCache);

            vm.ScanButtonCommand.Execute(null);
            // The scan finishes after Execute returns. CanScan turns true again and HasData is set
            // once it is done.
            WaitFor(() => vm.CanScan && vm.HasData);

            CtuCleanupSummaryItem temp = vm.CleanupItems.Single(i => i.Selection == "CTU_System_TempFiles_LT");
            CtuCleanupSummaryItem firefox = vm.CleanupItems.Single(i => i.Selection == "CTU_Browser_Firefox_LT");
            Assert.Equal(2, temp.Count);
            Assert.Equal(150, temp.TotalFileSize);
            // Three files, 10 + 20 + 5 = 35 bytes: the SQLite write-ahead file under the roaming
            // profile is counted with the cache.
            Assert.Equal(3, firefox.Count);
            Assert.Equal(35, firefox.TotalFileSize);
            Assert.Equal(100, vm.ProgressPercentage);

            // Only the temp files are chosen for the clean.
            firefox.IsSelected = false;
            // Only summary rows that are still selected are cleaned; the browser row was
            // deselected just above.
            vm.CleanButtonCommand.Execute(null);
            WaitFor(() => vm.IsCleanPerformed && !vm.IsProcessing);

            Assert.False(File.Exists(Path.Combine(_Temp, "a.tmp")));
            Assert.False(File.Exists(Path.Combine(_Temp, "sub", "b.log")));
            // The 7-byte report file was neither counted in the scan total nor deleted.
            Assert.True(File.Exists(Path.Combine(_Temp, "report.SdDb")));
            Assert.True(File.Exists(Path.Combine(_FirefoxLocal, "cache2", "e1")));
            Assert.Equal(2, temp.DeletedCount);
            Assert.Equal(150, temp.DeletedFileSize);
            Assert.Equal(0, firefox.DeletedCount);
            Assert.True(vm.IsSuccess);

            string reports = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Selsarex Support Reports");
            // Whether the report folder was there before decides if the finally block may delete
            // it, so a folder the user already had is left alone.
            bool existed = Directory.Exists(reports);
            try
            {
                new CtuReporter { CaseId = "P012<case>" }.CreateReport();

                // 150 is the DeletedFileSize of the temp row, the only row cleaned.
                Assert.Equal(150, CtuReporter.DiskSpaceReclaimed);
                string day = DateTime.Today.ToString("yyyyMMdd");
                // The folder and file names carry today's date in yyyyMMdd form, eight digits.
                string folder = Path.Combine(reports, "CTU_" + day);
                string html = File.ReadAllText(Path.Combine(folder, "Report_" + day + ".html"));
                Assert.Contains("P012&lt;case&gt;", html);     // the case id is encoded
                Assert.Contains(CtuHelper.GetSizeString(150), html);
                Assert.True(File.Exists(Path.Combine(folder, "ReportStyles.css")));
                Assert.True(File.Exists(Path.Combine(folder, "justgage.js")));
                // The drawing library the report links: the npm package's raphael-min.js.
                Assert.Contains("Raphaël", File.ReadAllText(Path.Combine(folder, "raphael-2.1.4.min.js")));
                Assert.True(File.Exists(Path.Combine(folder, "icon_NCTU.png")));
            }
            finally
            {
                // The folder is deleted only when this test created it.
                if (!existed && Directory.Exists(reports))
                    Directory.Delete(reports, true);
            }
        }

        [Fact]
        public void FileThatCannotBeDeletedCountsAsAnErrorOfItsLocation()
        {
            WriteFile(Path.Combine(_Temp, "a.tmp"), 100);
            // Two items in one summary: a 100-byte file that can be deleted, and a 40-byte item
            // that cannot.
            var summary = new CtuCleanupSummaryItem("CTU_System_LT", "CTU_System_TempFiles_LT", new CtuCleanupItem[]
            {
                new CtuCleanupFileItem { Location = "CTU_System_LT", Selection = "CTU_System_TempFiles_LT", Path = Path.Combine(_Temp, "a.tmp"), Size = 100 },
                // A path that is not a file (a folder) cannot be deleted as one.
                new CtuCleanupFileItem { Location = "CTU_System_LT", Selection = "CTU_System_TempFiles_LT", Path = Path.Combine(_Temp, "sub"), Size = 40 }
            });
            int processed = 0;
            // Sums NumberFilesProcessed over all events. The failed item is counted too, which
            // gives the 2 asserted below.
            summary.ProgressChanged += (s, e) => processed += e.NumberFilesProcessed;

            summary.DeleteItems();

            Assert.Equal(2, processed);
            Assert.Equal(1, summary.DeletedCount);
            Assert.Equal(100, summary.DeletedFileSize);
            // The 40 bytes of the failed item land in either the error size or the warning size;
            // the test accepts either.
            Assert.Equal(40, summary.ErrorFileSize + summary.WarningFileSize);
            Assert.False(summary.IsSuccess);
            Assert.True(Directory.Exists(Path.Combine(_Temp, "sub")));
        }

        [Fact]
        public void TempScanKeepsFilesMatchingItsMasksInEveryFolderButNeverReports()
        {
            WriteFile(Path.Combine(_Temp, "a.tmp"), 3);
            WriteFile(Path.Combine(_Temp, "b.txt"), 3);
            WriteFile(Path.Combine(_Temp, "keep.SdDb"), 3);
            WriteFile(Path.Combine(_Temp, "sub", "c.tmp"), 3);
            var scanner = (FileScanner)CleanupItemScanner.CreateScanner(CleanupItemScanner.TempFiles);
            // keep.SdDb matches a mask yet is not returned, and b.txt matches none. c.tmp in the
            // subfolder shows that the scan goes into subfolders.
            scanner.FileMasks = new List<string> { "*.tmp", "*.SdDb" };

            // Sorted so that the assert does not depend on the order Scan yields.
            var found = scanner.Scan().Select(i => Path.GetFileName(i.Path)).OrderBy(n => n).ToArray();

            Assert.Equal(new[] { "a.tmp", "c.tmp" }, found);
        }

        [Fact]
        public void FileMatchingTwoMasksIsKeptOnceAndItsFolderIsNotTakenWhole()
        {
            WriteFile(Path.Combine(_Temp, "a.tmp"), 3);
            WriteFile(Path.Combine(_Temp, "sub", "b.log"), 3);
            var scanner = (FileScanner)CleanupItemScanner.CreateScanner(CleanupItemScanner.TempFiles);
            // a.tmp matches both masks and must still come back only once.
            scanner.FileMasks = new List<string> { "*.tmp", "a.*" };
            scanner.IsDirectoryScanEnabled = true;

            var found = scanner.Scan().Select(i => Path.GetFileName(i.Path)).ToArray();

            Assert.Equal(new[] { "a.tmp" }, found);
            // Temp also holds sub/b.log, which matches no mask, so the folder is not added to
            // Directories even with directory scanning on.
            Assert.Empty(scanner.Directories);
        }

        static void MakeSqlite(string path, string sql)
        {
            // SQLite creates the file on open if it does not exist yet.
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        static long Count(string path, string table)
        {
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                // SQLite returns count(*) as a 64-bit integer, hence the cast to long.
                using (var command = new SQLiteCommand("select count(*) from " + table, connection))
                    return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public void FirefoxHistoryIsFoundInTheProfileSqliteFilesAndCleanedThroughSqliteUtility()
        {
            string places = Path.Combine(_FirefoxRoaming, "places.sqlite");
            string forms = Path.Combine(_FirefoxRoaming, "formhistory.sqlite");
            // places.sqlite gets three visits, one input entry and one bookmark;
            // formhistory.sqlite gets one form entry.
            MakeSqlite(places,
                "create table moz_historyvisits(id integer primary key, place_id integer);" +
                "create table moz_inputhistory(place_id integer, input text);" +
                "create table moz_bookmarks(id integer primary key, title text);" +
                "insert into moz_historyvisits(place_id) values (1),(2),(3);" +
                "insert into moz_inputhistory values (1,'exa');" +
                "insert into moz_bookmarks(title) values ('kept');");
            MakeSqlite(forms, "create table moz_formhistory(id integer primary key, value text); insert into moz_formhistory(value) values ('x');");

            var scanner = CleanupItemScanner.CreateScanner(CleanupItemScanner.FirefoxHistory);
            var items = scanner.Scan().ToList();

            // One item per profile database file, not one per row or table.
            Assert.Equal(new[] { "formhistory.sqlite", "places.sqlite" }, items.Select(i => Path.GetFileName(i.Path)).OrderBy(n => n).ToArray());
            // An item's size is the length of the whole file.
            Assert.Equal(new FileInfo(places).Length, items.Single(i => i.Path == places).Size);

            var summary = new CtuCleanupSummaryItem(scanner.Location, scanner.Selection, items);
            summary.DeleteItems();

            // Both files count as deleted, although they stay: cleaning here empties the history
            // tables instead of removing the files.
            Assert.Equal(2, summary.DeletedCount);
            Assert.Equal(0, Count(places, "moz_historyvisits"));
            Assert.Equal(0, Count(places, "moz_inputhistory"));
            Assert.Equal(0, Count(forms, "moz_formhistory"));
            // The bookmarks in the same file stay, and so do the files.
            Assert.Equal(1, Count(places, "moz_bookmarks"));
            Assert.True(File.Exists(places));
        }
    }
}
