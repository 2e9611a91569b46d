/*
 * Tests that store registry keys and values into a report database created from the table classes,
 * then read them back through StRegKey and StRegValue. The constructor starts the app only if none
 * exists and sets SQLite as the database factory. It then writes a GUID-named key under HKCU with
 * Name, a DWORD Count and ChildRef, plus a Child subkey holding Deep. ChildRef holds the path of
 * that child below HKCU. Dispose removes the key and the temporary folder and ignores errors. Each
 * test opens its own database through NewReportDb.
 */
using System;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Microsoft.Win32;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// RegistryCollector and ExpandFromReg on keys the test writes through the registry (Mono's
    /// emulated registry here), into a report database the test creates.
    /// </summary>
    [Collection("App.Current")]
    public class RegistryCollectorTests : IDisposable
    {
        /// <summary>
        /// The temporary folder that holds report.SdDb for this instance.
        /// </summary>
        readonly string _Dir;
        readonly string _KeyPath;   // below HKCU
        /// <summary>
        /// The same key with the hive name in front, which is the form CollectKey and the lookups
        /// take.
        /// </summary>
        readonly string _FullPath;

        public RegistryCollectorTests()
        {
            // Program.Start runs only when no App exists yet in this domain.
            if (App.Current == null)
            {
                Program.Start(new[] { "/quite" });
            }
            // SQLite is set as the factory directly, without a full StartupSymHelp.Init.
            Db.DbFactory = new DbFactory.SQLiteFactory();
            _Dir = Path.Combine(Path.GetTempPath(), "regtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
            // A new GUID per instance keeps each test's key apart from the others.
            _KeyPath = @"Software\AlvovioTests\" + Guid.NewGuid().ToString("N");
            _FullPath = @"HKEY_CURRENT_USER\" + _KeyPath;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_KeyPath))
            {
                key.SetValue("Name", "abc");
                key.SetValue("Count", 7, RegistryValueKind.DWord);
                // A path below HKCU without the hive name. The placeholder test puts it after
                // "HKCU\" to reach Child.
                key.SetValue("ChildRef", _KeyPath + @"\Child");
                using (RegistryKey child = key.CreateSubKey("Child"))
                {
                    child.SetValue("Deep", "xyz");
                }
            }
        }

        public void Dispose()
        {
            try { Registry.CurrentUser.DeleteSubKeyTree(_KeyPath); } catch (Exception) { }
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        Db NewReportDb()
        {
            string file = Path.Combine(_Dir, "report.SdDb");
            // Builds the schema from the table types in the assembly of SdVarTbl, limited to the
            // Alvovio.Diag.Tables namespace.
            var create = new CreateDb(typeof(SdVarTbl).Assembly.Location, file) { OnlyNameSpace = "Alvovio.Diag.Tables" };
            Assert.Equal(CreateDb.Status.Ok, create.New());
            return new Db(file, new ObjectName("RegistryCollectorTests"));
        }

        /// <summary>A command whose Run the test calls with its own database.</summary>
        class RegKeysCmd : ScRegKeys
        {
            public RegKeysCmd(Db db) { Db = db; }
        }

        [Fact]
        public void KeyAndValuesAreStored()
        {
            using (Db db = NewReportDb())
            {
                var collector = new RegistryCollector(db, null);
                // Returns the UID of the stored key row, which is non-zero on success.
                long uid = collector.CollectKey(_FullPath, SystemView.CurrentView, ScRegKey.CollectType.KeyValues);
                Assert.NotEqual(0L, uid);

                StRegKey key = StRegKey.LookupByPath(db, _FullPath, SystemView.CurrentView);
                Assert.NotNull(key);
                Assert.Equal(uid, key.UID);
                Assert.True(StRegKey.IsPresent(key));

                // Value names are stored lowercased; the data as text with its type.
                StRegValue name = StRegValue.LookupByPath(db, _FullPath, "Name", SystemView.Default);
                Assert.True(name.IsPresent());
                Assert.Equal("name", name.Name);
                Assert.Equal("abc", name.Value);
                StRegValue count = key.GetValue("count");
                Assert.Equal(RegValueKind.Dword, count.Type);
                Assert.Equal("7", count.Value);
                // Three values: Name, Count and ChildRef. Deep belongs to the child key and is not
                // counted.
                Assert.Equal(3, key.GetValues().Count);

                // A key already stored is found again, not written twice.
                Assert.Equal(uid, collector.CollectKey(_FullPath, SystemView.CurrentView, ScRegKey.CollectType.NormalKey));
                // The stored path is lowercased and has no hive name. Single quotes are doubled to
                // fit the SQL literal. Exactly one row must exist.
                Assert.Equal(1L, Sql.ExecuteScalar<long>(db, "SELECT COUNT(*) FROM RegistryKeyTbl WHERE Path_LTH = '" + _KeyPath.ToLowerInvariant().Replace("'", "''") + "'"));
            }
        }

        [Fact]
        public void SubKeysAreCollectedWithTheirValues()
        {
            using (Db db = NewReportDb())
            {
                new RegistryCollector(db, null).CollectKey(_FullPath, SystemView.CurrentView, ScRegKey.CollectType.SubKeys);

                StRegKey key = StRegKey.LookupByPath(db, _FullPath, SystemView.CurrentView);
                // In the Native view the key has exactly one subkey, "child".
                StRegKey child = key.GetSubkeys(SystemView.Native).Single();
                Assert.Equal("child", child.Path.KeyName);
                Assert.Equal("xyz", child.GetValue("deep").Value);
                // The flag may be set only on the stored row and not on this object, so either is
                // accepted.
                Assert.True(key.AllSubkeysCollected || StRegKey.Lookup(db, key.UID).AllSubkeysCollected);
            }
        }

        [Fact]
        public void MissingValueAndKeyAreStoredAsErrors()
        {
            using (Db db = NewReportDb())
            {
                var collector = new RegistryCollector(db, null);
                // CollectValue returns a row id even for a value that does not exist. That row
                // records the error instead of data.
                StRegValue missing = StRegValue.Lookup(db, collector.CollectValue(_FullPath, "NoSuchValue", SystemView.CurrentView));
                Assert.False(missing.IsPresent());
                // A missing value in an existing key gives ERROR_FILE_NOT_FOUND. A missing key
                // gives ERROR_PATH_NOT_FOUND, as checked below.
                Assert.Equal(WinError.ERROR_FILE_NOT_FOUND, missing.Error);

                StRegValue noKey = StRegValue.Lookup(db, collector.CollectValue(_FullPath + @"\NoSuchKey", "x", SystemView.CurrentView));
                Assert.Equal(WinError.ERROR_PATH_NOT_FOUND, noKey.Error);
            }
        }

        [Fact]
        public void RegistryPlaceholderIsExpandedFromCollectedValue()
        {
            using (Db db = NewReportDb())
            {
                // Collected first, because the expansion reads ChildRef from the database, not
                // from the registry.
                new RegistryCollector(db, null).CollectValue(_FullPath, "ChildRef", SystemView.CurrentView);

                // %key\value% is replaced by the stored value: HKCU\<ChildRef> names the child key.
                var cmd = new RegKeysCmd(db);
                // After expansion the key is "HKCU\" followed by the ChildRef value, which is the
                // Child subkey.
                var item = new ScRegKey { Key = @"HKCU\%" + _FullPath + @"\ChildRef%", ExpandBy = ExpandBy.RegExpand64, Collect = ScRegKey.CollectType.KeyValues };
                cmd.Keys.Add(item);
                // Run expands each item's key, collects it, and fills the item's Uids.
                cmd.Run();

                Assert.Single(item.Uids);
                StRegKey child = StRegKey.Lookup(db, item.Uids[0]);
                Assert.Equal("child", child.Path.KeyName);
                Assert.Equal("xyz", child.GetValue("Deep").Value);

                // A placeholder that names nothing collected empties the whole path, so nothing is stored.
                var unresolved = new ScRegKey { Key = @"HKCU\%" + _FullPath + @"\NoSuchValue%", ExpandBy = ExpandBy.RegExpand64 };
                // Cleared so that only the unresolved item runs.
                cmd.Keys.Clear();
                cmd.Keys.Add(unresolved);
                cmd.Run();
                Assert.Empty(unresolved.Uids);
            }
        }

        [Fact]
        public void RegFileNameTokenIsReplacedByTheRegistryValue()
        {
            // ScSelsarexStandardData's files: %HKLM\...\INSTALLDIR% names the folder, read from the registry.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(_KeyPath))
                key.SetValue("INSTALLDIR", _Dir);
            try
            {
                using (Db db = NewReportDb())
                    Assert.Equal(_Dir + @"\*.dat", Expand.Value(db, ExpandBy.RegFileName, @"%HKLM\" + _KeyPath + @"\INSTALLDIR%\*.dat"));
            }
            finally
            {
                // In finally, so the HKLM key is removed even when the assertion fails.
                Registry.LocalMachine.DeleteSubKeyTree(_KeyPath);
            }
        }
    }
}
