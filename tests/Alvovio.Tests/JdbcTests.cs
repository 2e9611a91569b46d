/*
 * These tests drive DbJdbc and JbcCmd through the Java client against a PostgreSQL server. The
 * constructor starts the program and sets the static DbFactory. It then makes a fresh SdbFile the
 * current user's report, which is where streamed rows are written. It also clears the timeout that
 * DbJdbc caches for the process and makes sure IpcClient.jar sits beside the running executable.
 * Dispose clears the cached timeout again, so a timeout worked out in one test does not carry into
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Ipc;
using Alvovio.Help;
using Alvovio.Help.Database;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Queries through DbJdbc / JbcCmd and the Java client (IpcClient.jar) against
    /// the PostgreSQL server that .ci/run starts on 127.0.0.1 (database, user and password "alvtest";
    /// ALVOVIO_PG_URL, ALVOVIO_PG_USER, ALVOVIO_PG_PASSWORD override them).
    /// </summary>
    [Collection("App.Current")]
    public class JdbcTests : IDisposable
    {
        /// <summary>
        /// Fixed driver path: DbJdbc and the JdbcSettingsDotNet instances below both load the
        /// driver from this jar.
        /// </summary>
        const string DriverJar = "/usr/share/java/postgresql.jar";
        /// <summary>
        /// These are read once, when the class is first used, so the environment variables must be
        /// set before the test run starts.
        /// </summary>
        static readonly string Url = Environment.GetEnvironmentVariable("ALVOVIO_PG_URL") ?? "jdbc:postgresql://127.0.0.1:5432/alvtest";
        static readonly string User = Environment.GetEnvironmentVariable("ALVOVIO_PG_USER") ?? "alvtest";
        static readonly string Password = Environment.GetEnvironmentVariable("ALVOVIO_PG_PASSWORD") ?? "alvtest";

        readonly SdbFile _Sdb;

        public JdbcTests()
        {
            Program.Start(new[] { "/quite" });
            Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
            _Sdb = SdbFile.Create();
            Assert.NotNull(_Sdb);
            // Streaming queries write into UserSdb.Current.Sdb, which is why the streaming test
            // reads its rows back from _Sdb.
            UserSdb.Current.Sdb = _Sdb;
            ResetTimeout();
            EnsureClientJar();
        }

        public void Dispose()
        {
            ResetTimeout();
            _Sdb.Dispose();
        }

        static JdbcSettings Settings()
        {
            return new JdbcSettings { Driver = "org.postgresql.Driver", Url = Url, Username = User, Password = Password };
        }

        static DbJdbc NewDbJdbc()
        {
            return new DbJdbc(DriverJar, "java", Settings());
        }

        /// <summary>DbJdbc keeps the timeout it worked out for the whole process.</summary>
        static void ResetTimeout()
        {
            // This sets the private static field to null through reflection. GetField returns null
            // for an unknown name, so renaming that field makes this line throw.
            typeof(DbJdbc).GetField("_SavedCommandTimeout", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// IpcServerJava takes IpcClient.jar from the folder of the running executable; it is built
        /// there from IpcClient when the build has not put it there.
        /// </summary>
        static void EnsureClientJar()
        {
            // Windows Forms is loaded by its full name with throwOnError set to true, so a missing
            // assembly throws here. ExecutablePath gives the folder of the running executable, not
            // BaseDirectory.
            var application = Type.GetType("System.Windows.Forms.Application, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true);
            string dir = Path.GetDirectoryName((string)application.GetProperty("ExecutablePath").GetValue(null));
            if (File.Exists(Path.Combine(dir, "IpcClient.jar")))
                return;
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // The loop walks up from BaseDirectory until a folder holds IpcClient/build.sh.
            // TrimEnd drops a trailing separator so GetDirectoryName returns the parent and not
            // the same folder. Past the file-system root it returns null, which ends the loop and
            // fails the assertion below.
            while (root != null && !File.Exists(Path.Combine(root, "IpcClient", "build.sh")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Assert.NotNull(root);
            // The target folder is passed to build.sh, with both paths quoted so spaces survive. A
            // non-zero exit code fails the test.
            var build = Process.Start(new ProcessStartInfo("sh", "\"" + Path.Combine(root, "IpcClient", "build.sh") + "\" \"" + dir + "\"") { UseShellExecute = false });
            build.WaitForExit();
            Assert.Equal(0, build.ExitCode);
        }

        [Fact]
        public void Query_StreamsItsRowsIntoTheReportDatabase()
        {
            // 450 rows: two full batches of 200 and the trailing 50 that the last flush writes.
            NewDbJdbc().ExecuteRowsStreaming("PgRows", "SELECT g AS id, 'row ' || g AS name FROM generate_series(1, 450) g");

            using (Db db = _Sdb.OpenDb())
            {
                Assert.Equal(450L, Sql.ExecuteScalar<long>(db, "SELECT COUNT(*) FROM PgRows"));
                Assert.Equal("row 450", Sql.ExecuteScalar<string>(db, "SELECT name FROM PgRows WHERE id = 450"));
            }
        }

        [Fact]
        public void Query_ReturnsTypedRows()
        {
            // Row index 2 holds g = 3, so half is 3 * 1.5 = 4.5. Integer maps to int and the
            // numeric product maps to decimal.
            DataTable table = NewDbJdbc().ExecuteRows("SELECT g AS id, g * 1.5 AS half, 'n' || g AS name FROM generate_series(1, 3) g ORDER BY g");

            Assert.Equal(3, table.Rows.Count);
            Assert.Equal(typeof(int), table.Columns["id"].DataType);
            Assert.Equal(typeof(decimal), table.Columns["half"].DataType);
            Assert.Equal(4.5m, table.Rows[2]["half"]);
            Assert.Equal("n3", table.Rows[2]["name"]);
        }

        [Fact]
        public void Statement_AndScalar_RunThroughTheSamePath()
        {
            // The Guid gives each run a table name of its own on the shared server, and the
            // finally block drops it even when an assertion fails.
            string table = "t_" + Guid.NewGuid().ToString("N");
            var db = NewDbJdbc();
            var jbc = new JbcCmd(new JdbcSettingsDotNet { Jars = DriverJar, Java = "java", JdbcSettings = Settings() });
            try
            {
                // A statement that returns no result set comes back as a table with no columns.
                DataTable created = db.ExecuteRows("CREATE TABLE " + table + " (v integer)");
                Assert.Equal(0, created.Columns.Count);
                db.ExecuteRows("INSERT INTO " + table + " VALUES (4), (38)");

                // 4 + 38 = 42, compared as long. A query with no matching row gives null, not
                // zero.
                Assert.Equal(42L, jbc.ExecuteScalar("SELECT SUM(v) FROM " + table));
                Assert.Null(jbc.ExecuteScalar("SELECT v FROM " + table + " WHERE v < 0"));
            }
            finally
            {
                db.ExecuteRows("DROP TABLE IF EXISTS " + table);
            }
        }

        [Fact]
        public void BadSql_ComesBackAsTheJavaException()
        {
            // The server's error reaches .Net as a JavaException. Its Message carries the
            // PostgreSQL text, and ToString includes the Java exception class.
            var ex = Assert.Throws<JavaException>(() => NewDbJdbc().ExecuteRows("SELECT * FROM no_such_table_here"));

            Assert.Contains("no_such_table_here", ex.Message);
            Assert.Contains("does not exist", ex.Message);
            Assert.Contains("PSQLException", ex.ToString());
        }

        [Fact]
        public void SqlTimeoutFromTheCommandLine_StopsALongQuery()
        {
            // The constructor already cleared the cached timeout, so the DbJdbc made next picks up
            // this one-second limit. pg_sleep(20) must then fail well under the 15-second bound.
            Program.Start(new[] { "/quite", "/sqltimeout", "1" });
            try
            {
                var sw = Stopwatch.StartNew();
                var ex = Assert.Throws<JavaException>(() => NewDbJdbc().ExecuteRows("SELECT pg_sleep(20)"));

                Assert.Equal(".Net timed out", ex.Message);
                Assert.True(sw.Elapsed < TimeSpan.FromSeconds(15), "took " + sw.Elapsed);
                // The Java client cancelled the statement and still answers.
                Assert.Equal(7, new JbcCmd(new JdbcSettingsDotNet { Jars = DriverJar, Java = "java", JdbcSettings = Settings() }).ExecuteScalar("SELECT 7"));
            }
            finally
            {
                // The plain start is restored so later tests in the collection do not inherit the
                // one-second timeout.
                Program.Start(new[] { "/quite" });
            }
        }

        [Fact]
        public void OracleChoice_FollowsConnectionTypeAndBitness()
        {
            // The three flag combinations each map to a different class: the first flag set gives
            // the JDBC path, otherwise the second and third flags choose between the 64-bit and
            // 32-bit classes.
            Assert.IsType<DbOracleJdbc>(DbOracle.Create(true, true, false));
            Assert.IsType<DbOracle64>(DbOracle.Create(false, true, false));
            Assert.IsType<DbOracle32>(DbOracle.Create(false, false, true));
        }
    }
}
