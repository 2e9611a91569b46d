/*
 * Checks the report database on SQLite files. Each test builds a fresh database in its own
 * temporary folder, either through CreateDb from the program's table classes or table by table. It
 * then writes rows through the table classes and reads them back by lookups, the Sql builder, raw
 * SQL, DbVar, DbLang and DbStats. The constructor sets the static Db.DbFactory before any Db is
 * opened, and Dispose removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The report database through the table framework, on SQLite files each test creates.
    /// </summary>
    public class ReportDbTests : IDisposable
    {
        readonly string _Dir;

        public ReportDbTests()
        {
            // This field is static, so it is set before any Db is made; every Db made afterwards
            // in the process uses SQLite until it is set again.
            Db.DbFactory = new DbFactory.SQLiteFactory();
            // The N format gives a GUID without hyphens, so each test instance gets a folder of
            // its own.
            _Dir = Path.Combine(Path.GetTempPath(), "fwtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            // A failed delete is swallowed, so cleanup can't fail a test that passed.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// A new report database made by CreateDb from the table classes of the program.
        /// </summary>
        Db NewReportDb(string name = "report")
        {
            string file = Path.Combine(_Dir, name + ".SdDb");
            // CreateDb reads the table classes from the assembly file holding SdVarTbl, limited to
            // the Alvovio.Diag.Tables namespace, and writes their tables into the new file. New
            // must return Status.Ok before the file is opened.
            var create = new CreateDb(typeof(SdVarTbl).Assembly.Location, file) { OnlyNameSpace = "Alvovio.Diag.Tables" };
            Assert.Equal(CreateDb.Status.Ok, create.New());
            return new Db(file, new ObjectName("ReportDbTests"));
        }

        static IEnumerable<Type> LoadableTypes()
        {
            // GetTypes throws when any type can't load. The exception's Types array holds null in
            // place of those types, so the nulls are dropped and only the loadable types are
            // checked.
            try { return typeof(SdVarTbl).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        [Fact]
        public void CreateDb_MakesTables_AndRowsAreWrittenThroughTableClasses()
        {
            using (var db = NewReportDb())
            {
                Assert.True(db.IsValidTable("SdVarTbl"));
                Assert.True(db.IsValidTable("SdCmdTbl"));
                Assert.True(db.IsValidTable("SdCmdLogTbl"));
                // Every concrete Table subclass in the tables namespace must have a table of the
                // same name; the list gathers the class names that have none, so a failure names
                // them.
                var missing = LoadableTypes()
                    .Where(t => t.Namespace == "Alvovio.Diag.Tables" && typeof(Table).IsAssignableFrom(t) && !t.IsAbstract)
                    .Where(t => !db.IsValidTable(t.Name)).Select(t => t.Name).ToList();
                Assert.Empty(missing);

                // Writing one command gives one SdCmdTbl row and one SdCmdLogTbl row whose CmdIdFk
                // is the command's RowId, as the two Single calls below require.
                SdCmd.Write(db, new ObjectName("Collector.Run"), SdCmdTbl.Status.RanOk, "done");

                var cmd = SdCmd.LookupList(db).Single();
                Assert.True(cmd.RowId > 0);
                Assert.Equal(SdCmdTbl.Status.RanOk, cmd.RunStatus);
                Assert.Equal("Collector.Run", cmd.Source.Name);

                var log = SdCmdLog.LookupList(db).Single();
                Assert.Equal(cmd.RowId, log.CmdIdFk);
                Assert.Equal(SdCmdLogTbl.EntryType.CmdDone, log.EntryType);
                Assert.Equal("done", log.Entry);
                // The enum is written as number and as name.
                Assert.Equal("CmdDone", Sql.ExecuteScalar<string>(db, "SELECT EntryType_LTH FROM SdCmdLogTbl"));
                Assert.True(SdCmd.WasRunOk(db, "Collector.Run"));
            }
        }

        [Fact]
        public void Lookups_SqlWhere_DbVar_And_SdVarSave()
        {
            using (var db = NewReportDb())
            {
                new SdKeyValue("NAV", "Defs", "Date", "2026-01-01").Write(db);
                new SdKeyValue("NAV", "Defs", "Rev", "7", SdKeyValueTbl.Status.Ok).Write(db);
                new SdKeyValue("SEP", "Defs", "Date", "2025-12-31").Write(db);

                var nav = SdKeyValue.LookupList(db, "NAV", "Defs");
                Assert.Equal(2, nav.Count);
                Assert.Equal(SdKeyValueTbl.Status.Ok, nav.Single(k => k.Key == "Rev").Status);

                using (var sql = new Sql<SdKeyValueTbl>(db))
                {
                    sql.AddField(SdKeyValueTbl.Value);
                    // The two conditions are joined with AND. Product SEP with a key matching Da%
                    // selects only SEP's Date row, so the scalar is its Value and the row count is
                    // 1.
                    sql.Where.And(SdKeyValueTbl.Product, SqlWhere.Operator.Equal, "SEP")
                             .And(SdKeyValueTbl.Key, SqlWhere.Operator.Like, "Da%");
                    Assert.Equal("2025-12-31", sql.ExecuteScalar<string>());
                    Assert.Equal(1, sql.RowCount());
                }

                // A value with a quote goes in as a parameter.
                DbVar.Set(db, "Title", "Bob's PC", new ObjectName("test"));
                DbVar.Set(db, "Count", 3);
                Assert.Equal("Bob's PC", DbVar.Get<string>(db, "Title"));
                // With a default, a missing name returns the default (-1 here); without one, as on
                // the next line, Get throws FieldNotFound.
                Assert.Equal(3, DbVar.Get(db, "Count", 0));
                Assert.Equal(-1, DbVar.Get(db, "Missing", -1));
                Assert.Throws<FieldNotFound>(() => DbVar.Get<string>(db, "Missing"));

                // Save inserts the first time and updates after that: one row either way.
                var v = new SdVar { Name = "CaseNumber", Value = "1", VarType = SdVarTbl.VarType.File, Source = "t" };
                // The first Save inserts a row. The second Save, on the same object, updates that
                // row, so the value read back is 2 and the count is 1.
                v.Save(db);
                v.Value = "2";
                v.Save(db);
                Assert.Equal("2", SdVar.Get<string>(db, "CaseNumber", SdVarTbl.VarType.File));
                Assert.Equal(1, Sql.ExecuteScalar<int>(db, "SELECT COUNT(*) FROM SdVarTbl WHERE Name = 'CaseNumber'"));
            }
        }

        [Fact]
        public void Transaction_RollBack_DiscardsRows()
        {
            using (var db = NewReportDb())
            {
                // Two Begins and one End leave the outer transaction open, so the rollback
                // discards the row written inside it and the table is empty.
                Sql.TransactionBegin(db);
                Sql.TransactionBegin(db);
                new SdKeyValue("P", "L", "K", "V").Write(db);
                Sql.TransactionEnd(db);
                Sql.TransactionRollBack(db);
                Assert.Empty(SdKeyValue.LookupList(db));

                Sql.TransactionBegin(db);
                new SdKeyValue("P", "L", "K", "V").Write(db);
                Sql.TransactionEnd(db);
                Assert.Single(SdKeyValue.LookupList(db));
            }
        }

        [Fact]
        public void DbLang_TranslatesId_AndKeepsIdWithNoRow()
        {
            string file = Path.Combine(_Dir, "SdLang.SdDb");
            // The Db is made without a file and with the open-time file check off, then opened on
            // the path. Only LangStrTbl is created in it.
            using (var db = new Db(new ObjectName("ReportDbTests")) { IsFileCheckedOnOpen = false })
            {
                db.Open(file);
                new CreateDb(db).TableCreate(new LangStrTbl());
                using (var sql = new Sql(db, LangStrTbl.ToString()))
                {
                    sql.AddField(LangStrTbl.Iso, "en");
                    sql.AddField(LangStrTbl.Name, "Found_Count_LT");
                    sql.AddField(LangStrTbl.Text, "Found {1} of {2}");
                    sql.Insert();
                }
                using (var sql = new Sql(db, LangStrTbl.ToString()))
                {
                    sql.AddField(LangStrTbl.Iso, "en");
                    sql.AddField(LangStrTbl.Name, "Hello_LT");
                    sql.AddField(LangStrTbl.Text, "Hello");
                    sql.Insert();
                }
            }

            using (var lang = new DbLang(file, new ObjectName("ReportDbTests")))
            {
                Assert.Equal("Hello", lang.Text("Hello_LT"));
                // LtString.Format packs the id with its arguments. In the text found for that id,
                // {1} becomes 3 and {2} becomes 10, giving Found 3 of 10.
                Assert.Equal("Found 3 of 10", lang.Text(LtString.Format("Found_Count_LT", 3, 10), "en"));
                // An id with no row comes back as the id.
                Assert.Equal("NoSuchText_LT", lang.Text("NoSuchText_LT"));
                Assert.Equal("Hello", new LtString("Hello_LT", "en", lang).Text);
            }
        }

        [Fact]
        public void DbStats_WritesCsvOfTables()
        {
            using (var db = NewReportDb("stats"))
            {
                new SdKeyValue("P", "L", "K", "V").Write(db);
                // Writes into the given folder a CSV named after the database file, here
                // stats.csv.
                DbStats.Create(db, _Dir);
            }

            var lines = File.ReadAllLines(Path.Combine(_Dir, "stats.csv")).Select(l => l.TrimStart('\uFEFF')).ToArray();
            Assert.Equal("Table,Number of Rows,Number of Columns", lines[0]);
            // One line per table gives its row and column counts: SdKeyValueTbl has the one row
            // written above and 6 columns, and SdVarTbl is listed even with 0 rows.
            Assert.Contains("SdKeyValueTbl,1,6", lines);
            Assert.Contains(lines, l => l.StartsWith("SdVarTbl,0,"));
        }
    }
}
