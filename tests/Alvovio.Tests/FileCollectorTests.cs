/*
 * Runs the file collectors against files each test writes into a GUID-named temp folder, then
 * reads what they stored back out of the report's tables. The constructor starts a report and maps
 * the four file-layer interfaces in both the Sdb and CacheDb contexts before any collector runs.
 * Dispose removes the folder. Files, Text and PathInArchive read back the FsFiles rows for a file
 * name, the stored contents blob and the archive path map, and each opens and closes its own Db.
 * RunFromBin wraps one external command in a script, so the external-command tests share one
 * setup.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The file collectors (external commands, text and binary files, files named in
    /// a config file, folders) on files each test makes, into a report made from the template.
    /// </summary>
    [Collection("App.Current")]
    public class FileCollectorTests : IDisposable
    {
        readonly string _Dir;
        readonly SdbFile _Sdb;

        public FileCollectorTests()
        {
            // Init sets the SQLite factory and registers what SdbFile.Create needs.
            _Sdb = QuietReport.Start();
            // The file layer the collectors reach through SdFactory.
            foreach (var context in new[] { TranslationContext.Sdb, TranslationContext.CacheDb })
            {
                SdFactory.Register<IFileInfoCollector, FileInfoCollector>(context);
                SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(context);
                SdFactory.Register<IDirectoryInfo, Alvovio.Diag.Os.DirectoryInfo>(context);
                SdFactory.Register<IFileVersion, FileVersion>(context);
            }
            // The GUID suffix keeps each test instance's folder separate.
            _Dir = Path.Combine(Path.GetTempPath(), "part007_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed, so a folder that is locked or already gone does not
            // fail the test.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// Columns come back in AddFields order. Callers index 0 for the UID, 1 for the size, 2 for
        /// the contents blob id and 3 for the exists flag. A name may match no rows or several.
        /// </summary>
        DataTable Files(string name)
        {
            using (Db db = _Sdb.OpenDb())
            using (var sql = new Sql<FsFiles>(db))
            {
                sql.AddFields(FsFiles.UID, FsFiles.Size_LTH, FsFiles.Contents_LTH, FsFiles.Exists_LTHD);
                sql.Where.And(FsFiles.Filename_LTH, SqlWhere.Operator.Equals, name);
                return sql.ExecuteRows();
            }
        }

        /// <summary>
        /// Asserts that exactly one row has this name, then loads the blob whose id is in column 2
        /// and returns it as text.
        /// </summary>
        string Text(string name)
        {
            DataTable rows = Files(name);
            Assert.Equal(1, rows.Rows.Count);
            using (Db db = _Sdb.OpenDb())
            {
                return Blob.GetBlob(db, Convert.ToInt64(rows.Rows[0][2])).ToString();
            }
        }

        /// <summary>
        /// Takes the UID from the first FsFiles row, so a row for the name must exist. Then it
        /// reads the file's FsFile7zMap entry and returns null if the file has no archive path.
        /// </summary>
        string PathInArchive(string name)
        {
            long uid = Convert.ToInt64(Files(name).Rows[0][0]);
            using (Db db = _Sdb.OpenDb())
            using (var sql = new Sql<FsFile7zMap>(db))
            {
                sql.AddField(FsFile7zMap.PathIn7z_LTH);
                sql.Where.And(FsFile7zMap.FileUID_LTH, SqlWhere.Operator.Equals, uid);
                DataTable rows = sql.ExecuteRows();
                return rows.Rows.Count == 0 ? null : rows.Rows[0][0].ToString();
            }
        }

        /// <summary>Runs /bin/exeName with its options as a command of a script, its output stored in the report.</summary>
        static ScExternalCmd RunFromBin(string exeName, string options)
        {
            var cmds = new ScExternalCmds();
            // The GUID in OutputFilename keeps each run's output name unique within the report.
            // Text later reads the output back under this name.
            cmds.Commands.Add(new ScExternalCmd
            {
                ExePath = "/bin",
                ExeName = exeName,
                ExeOptions = options,
                OutputFilename = "part007_" + exeName + "_" + Guid.NewGuid().ToString("N") + ".txt",
                RunUnrestricted = true,
                CommandSource = ScExternalCmd.CommandLibrary.dotnet,
                FileDestination = ScExternalCmd.CollectionDestType.SDB,
                ExpandBy = ExpandBy.None,
            });
            // Callers read the status and output right after this returns, so they rely on
            // DirectCmd having finished the command.
            cmds.DirectCmd(new ObjectName("Part007"));
            return cmds.Commands[0];
        }

        [Fact]
        public void ExternalCommandRunsAndItsOutputIsStored()
        {
            ScExternalCmd cmd = RunFromBin("echo", "part007 output");

            Assert.Equal(SdCmdTbl.Status.Success, cmd.CmdStatus);
            Assert.Contains("part007 output", Text(cmd.OutputFilename));
        }

        [Fact]
        public void OutputAndErrorLinesWrittenAtOnceAreAllKept()
        {
            // Two seq processes write 50000 lines each at the same time, one to stdout in the
            // background and one to stderr. wait keeps sh alive until both finish. The count of
            // non-blank lines is 100000 only if no line from either stream is lost.
            ScExternalCmd cmd = RunFromBin("sh", "-c 'seq 50000 & seq 50000 >&2; wait'");

            string[] lines = Text(cmd.OutputFilename).Split('\n');
            Assert.Equal(100000, lines.Count(l => l.Trim().Length > 0));
        }

        [Fact]
        public void OutputFileTokenLeavesTheOtherArgumentsAsGiven()
        {
            string source = Path.Combine(_Dir, "Notes.txt");
            File.WriteAllText(source, "copied");

            // %OutputFileName% stands for the output path, so cp writes its copy where the
            // collector picks it up. The source path before the token must pass through unchanged.
            ScExternalCmd cmd = RunFromBin("cp", source + " %OutputFileName%");

            // Column 3 is the exists flag; it must be true, since cp created the output.
            Assert.True(Convert.ToBoolean(Files(cmd.OutputFilename).Rows[0][3]));
            Assert.Equal("copied", Text(cmd.OutputFilename));
        }

        [Fact]
        public void NetworkSharePathKeepsItsLeadingSeparators()
        {
            // The expected path keeps the double slash at the start, joins with a single '/', and
            // is wrapped in quotes.
            Assert.Equal("\"//server/share/out.txt\"", new ScExternalCmd().SetFilePath("//server/share", "out.txt"));
        }

        [Fact]
        public void MissingProgramIsNotRunWhenItMustExist()
        {
            // RunOnlyIfExeExists is set and the program is absent from the temp folder. The test
            // expects the RanError status and no row for the output name.
            var cmds = new ScExternalCmds();
            cmds.Commands.Add(new ScExternalCmd
            {
                ExePath = _Dir,
                ExeName = "no_such_program",
                OutputFilename = "never.txt",
                RunUnrestricted = true,
                RunOnlyIfExeExists = true,
                ExpandBy = ExpandBy.None,
            });

            cmds.DirectCmd(new ObjectName("Part007"));

            Assert.Equal(SdCmdTbl.Status.RanError, cmds.Commands[0].CmdStatus);
            Assert.Equal(0, Files("never.txt").Rows.Count);
        }

        [Fact]
        public void TextFilesAreCollectedIntoTheReport()
        {
            string file = Path.Combine(_Dir, "notes.log");
            File.WriteAllText(file, "first line\nsecond line\n");

            new ScTextFiles(new[] { new ScTextFile { Path = file } }).DirectCmd(new ObjectName("Part007"));

            // The text is compared exactly, newlines included.
            Assert.Equal("first line\nsecond line\n", Text("notes.log"));
        }

        [Fact]
        public void MissingTextFileIsRecordedAsNotPresent()
        {
            // The path is never created. The collector is still expected to write one row, with
            // the exists flag in column 3 false.
            new ScTextFiles(new[] { new ScTextFile { Path = Path.Combine(_Dir, "absent.log") } }).DirectCmd(new ObjectName("Part007"));

            DataTable rows = Files("absent.log");
            Assert.Equal(1, rows.Rows.Count);
            Assert.False(Convert.ToBoolean(rows.Rows[0][3]));
        }

        [Fact]
        public void BinaryFilesMatchingAWildcardGoIntoTheArchive()
        {
            // Two .bin files of different sizes and one .txt file, which the *.bin wildcard must
            // skip.
            File.WriteAllBytes(Path.Combine(_Dir, "a.bin"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(_Dir, "b.bin"), new byte[] { 4 });
            File.WriteAllText(Path.Combine(_Dir, "c.txt"), "not matched");

            var files = new ScBinaryFiles();
            files.Items.Add(new ScBinaryFile { Path = Path.Combine(_Dir, "*.bin"), DirInArchive = "Part007" });
            files.DirectCmd(new ObjectName("Part007"));

            // The archive path is DirInArchive, then a forward slash, then the file name.
            Assert.Equal("Part007/a.bin", PathInArchive("a.bin"));
            Assert.Equal("Part007/b.bin", PathInArchive("b.bin"));
            Assert.Equal(0, Files("c.txt").Rows.Count);
        }

        // A commented entry with the same key before the real one must not stop the search.
        [Theory]
        [InlineData("# settings")]
        [InlineData("# LogPath=old.log")]
        public void FileNamedInAConfigFileIsCollected(string firstLine)
        {
            string log = Path.Combine(_Dir, "service.log");
            File.WriteAllText(log, "log text");
            string config = Path.Combine(_Dir, "service.conf");
            // The config key is written LogPath while ParseString is lower-case, so collecting the
            // file depends on a case-insensitive match.
            File.WriteAllText(config, firstLine + "\nLogPath=" + log + "\n");

            var collector = new ScFileFromConfigFile();
            collector.ScFileFromConfigFileItems.Add(new ScFileFromConfigFileItem { Name = "ServiceLog", ConfigFile = config, ParseString = "logpath=", DirInArchive = "Logs" });
            collector.DirectCmd(new ObjectName("Part007"));

            // The file lands under the item's DirInArchive, Logs.
            Assert.Equal("Logs/service.log", PathInArchive("service.log"));
        }

        [Fact]
        public void LicenceFileIsParsedIntoOneRowPerKey()
        {
            string file = Path.Combine(_Dir, "product.lic");
            // One license with two key elements. Two rows are expected, and each carries the
            // license's serial number.
            File.WriteAllText(file,
                "<licenses><license>" +
                "<serial_number>SN-PART007</serial_number><product_name>Part007 Suite</product_name>" +
                "<start_date>2020-01-01</start_date><end_date>2030-12-31</end_date>" +
                "<key><name>FeatureA</name><version>1.0</version><count>5</count></key>" +
                "<key><name>FeatureB</name><count>2</count><warn_policy>x,30</warn_policy></key>" +
                "</license></licenses>");

            var files = new ScLicenseFiles();
            files.Items.Add(new ScLicenseFile { Path = file, PingName = "Part007" });
            files.DirectCmd(new ObjectName("Part007"));

            Assert.Contains("SN-PART007", Text("product.lic"));
            using (Db db = _Sdb.OpenDb())
            {
                // Each row's values are joined with '|', so one string check can look for both the
                // feature name and the serial number.
                var rows = Sql.ExecuteRows(db, "SELECT * FROM " + LicenseTable()).Rows.Cast<DataRow>()
                    .Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v)))).ToList();
                Assert.Equal(2, rows.Count);
                Assert.Single(rows, r => r.Contains("FeatureA") && r.Contains("SN-PART007"));
                Assert.Single(rows, r => r.Contains("FeatureB") && r.Contains("SN-PART007"));
            }
        }

        /// <summary>The table of the License rows (its TableRow base names it).</summary>
        static string LicenseTable()
        {
            // The true argument makes GetType throw if the type is absent. The loop climbs from
            // the License row type to its first generic base. The second type argument of that
            // base is the table type, and its public static parameterless ToString gives the table
            // name used in the SELECT.
            Type row = typeof(SdVarTbl).Assembly.GetType("Alvovio.Diag.Tables.License", true);
            while (!row.BaseType.IsGenericType)
                row = row.BaseType;
            Type table = row.BaseType.GetGenericArguments()[1];
            return (string)table.GetMethod("ToString", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, Type.EmptyTypes, null).Invoke(null, null);
        }

        [Fact]
        public void FoldersAreListedWithTheSizesOfTheirFiles()
        {
            string sub = Path.Combine(_Dir, "sub");
            Directory.CreateDirectory(sub);
            // Sizes are 10, 100 and 5 bytes. sub holds 100 + 5 = 105, and the 10 bytes of top.dat
            // must not count toward sub.
            File.WriteAllBytes(Path.Combine(_Dir, "top.dat"), new byte[10]);
            File.WriteAllBytes(Path.Combine(sub, "one.dat"), new byte[100]);
            File.WriteAllBytes(Path.Combine(sub, "two.dat"), new byte[5]);

            var dirs = new ScDirs();
            dirs.Items.Add(new ScDir { Path = _Dir, Collect = CollectType.Recursive, CollectFiles = true });
            dirs.DirectCmd(new ObjectName("Part007"));

            using (Db db = _Sdb.OpenDb())
            {
                IDirectoryInfo subInfo = Alvovio.Diag.Os.DirectoryInfo.LookupByPath(db, sub, SystemView.Native);
                Assert.NotNull(subInfo);
                Assert.True(subInfo.Exists);
                // GetFiles lists only sub's own files, so their sizes add up to 105.
                Assert.Equal(105UL, (ulong)subInfo.GetFiles(SystemView.Native).Sum(f => (long)f.Size));
                Assert.NotNull(Alvovio.Diag.Os.DirectoryInfo.LookupByPath(db, _Dir, SystemView.Native));
            }
        }

        [Fact]
        public void DirStatsRecordEveryFileOfTheTree()
        {
            // The file sits two levels down, so the recursive walk must descend past the first
            // subfolder.
            string sub = Path.Combine(_Dir, "deep", "er");
            Directory.CreateDirectory(sub);
            File.WriteAllBytes(Path.Combine(sub, "x.dat"), new byte[42]);

            var stats = new ScDirStats();
            stats.Items.Add(new ScDir { Path = _Dir, Collect = CollectType.Recursive });
            stats.DirectCmd(new ObjectName("Part007"));

            DataTable rows = Files("x.dat");
            Assert.Equal(1, rows.Rows.Count);
            // Column 1 is the size: the 42 bytes that were written.
            Assert.Equal(42L, Convert.ToInt64(rows.Rows[0][1]));
        }
    }
}
