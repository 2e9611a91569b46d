/*
 * Writes definition inventory rows into a quiet report and reads them back, runs the required-file
 * check over a folder made under the temp path, and deserializes policy XML into the SepConfigs
 * classes. The constructor starts a report, registers the file and directory classes with
 * SdFactory for the Sdb context, and creates a dated subfolder. Each test then opens its own Db on
 * that report. The inventory test links a definition, one of its folders and a per-architecture
 * status through the directory rows that Dir collects, so a folder must exist on disk before Dir
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Text;
using System.Xml.Serialization;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Os.SepConfigs;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The definition inventory rows (a definition type, its folders and their
    /// per-architecture status) written and read back, the required-file check on a folder the test
    /// makes, and the SEP policy XML read into the generated SepConfigs classes.
    /// </summary>
    [Collection("App.Current")]
    public class DefinitionTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own report here.
        /// </summary>
        readonly SdbFile _Sdb;
        /// <summary>
        /// A GUID in the name keeps each instance's folder apart from other runs.
        /// </summary>
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "p023-" + Guid.NewGuid().ToString("N"));

        public DefinitionTests()
        {
            _Sdb = QuietReport.Start();
            // The file layer the collectors reach through SdFactory (the start registers it in the background).
            SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(TranslationContext.Sdb);
            SdFactory.Register<IDirectoryInfo, Alvovio.Diag.Os.DirectoryInfo>(TranslationContext.Sdb);
            // The dated subfolder must exist before Dir collects it. Both the inventory test and
            // the required-file test use it.
            Directory.CreateDirectory(Path.Combine(_Dir, "20260301.001"));
        }

        /// <summary>
        /// Collects the folder into db, then looks the row up by the UID the collector returned.
        /// The result is the IDirectoryInfo that the definition rows point at.
        /// </summary>
        static IDirectoryInfo Dir(Db db, string path)
        {
            return Alvovio.Diag.Os.DirectoryInfo.Lookup(db, new FileInfoCollector(db).CollectDirectoryInfo(path, SystemView.Default));
        }

        [Fact]
        public void InventoryRowsReadBackWithTheirFolderStatus()
        {
            using (Db db = _Sdb.OpenDb())
            {
                IDirectoryInfo root = Dir(db, _Dir);
                // Root definition row of the EPClientVirusDefs type, pointing at the temp folder
                // itself.
                new SyvenorDef { Type = SyvenorDefTbl.Type.EPClientVirusDefs, Dir = root }.Write(db);
                var cur = new SyvenorDefDir
                {
                    Type = SyvenorDefDirTbl.Type.Curdefs,
                    DefType = SyvenorDefTbl.Type.EPClientVirusDefs,
                    Dir = Dir(db, Path.Combine(_Dir, "20260301.001"))
                };
                // Only a Win64 status is written. It has one missing name and two corrupted names,
                // and these must read back in the order they were added.
                var status = new SyvenorDefDirStatus(SdOs.OsArchitecture.Win64);
                status.MissingFiles.Add("virus.dat");
                status.CorruptedFiles.Add("eng.dll");
                status.CorruptedFiles.Add("catalog.dat");
                cur.StatusList.Add(status);
                cur.Write(db);
                // A folder of another definition type is not one of this type's folders.
                new SyvenorDefDir { Type = SyvenorDefDirTbl.Type.Last, DefType = SyvenorDefTbl.Type.SelsarexIPSDefs, Dir = root }.Write(db);

                var read = new SyvenorDef();
                Assert.True(read.Read(db, SyvenorDefTbl.Type.EPClientVirusDefs));
                Assert.Equal(root.UID, read.Dir.UID);
                // FindDefDir is given both the folder type and the definition type the folder was
                // written under.
                SyvenorDefDir found = read.FindDefDir(SyvenorDefDirTbl.Type.Curdefs, SyvenorDefTbl.Type.EPClientVirusDefs);
                Assert.NotNull(found);
                Assert.Equal("20260301.001", found.Dir.Name);
                // No Win32 status was written, so this lookup is expected to give null rather than
                // an empty status.
                Assert.Null(found.FindDefStatus(SdOs.OsArchitecture.Win32));
                SyvenorDefDirStatus readStatus = found.FindDefStatus(SdOs.OsArchitecture.Win64);
                Assert.Equal(new[] { "virus.dat" }, readStatus.MissingFiles);
                Assert.Equal(new[] { "eng.dll", "catalog.dat" }, readStatus.CorruptedFiles);
                Assert.Null(read.FindDefDir(SyvenorDefDirTbl.Type.Last));
            }
        }

        [Fact]
        public void AnUnknownDefinitionTypeReadsNothing()
        {
            // This fresh report has no SyvenorDef row of this type, so Read is expected to return
            // false.
            using (Db db = _Sdb.OpenDb())
                Assert.False(new SyvenorDef().Read(db, SyvenorDefTbl.Type.SelsarexIPSDefs));
        }

        [Fact]
        public void RequiredFileCheckFindsMissingAndCorruptFiles()
        {
            string folder = Path.Combine(_Dir, "20260301.001");
            File.WriteAllText(Path.Combine(folder, "good.dat"), "good");
            File.WriteAllText(Path.Combine(folder, "bad.dat"), "bad");
            using (Db db = _Sdb.OpenDb())
            {
                var collector = new FileInfoCollector(db);
                var files = new Dictionary<string, SyvenorDefFile>();
                // Local helper that hashes the file with SHA1 through the collector and wraps the
                // looked-up file as a required-file entry in the given section. It keys the entry
                // by name, and Dictionary.Add throws if a name is added twice.
                SyvenorDefFile Add(string name, bool inDir, string section = "[Files]")
                {
                    long uid = collector.CollectFileHash(Path.Combine(folder, name), HashType.SHA1, SystemView.Default);
                    var file = new SyvenorDefFile { File = Alvovio.Diag.Os.FileInfo.Lookup(db, uid), InDir = inDir, InVGrd = true };
                    file.Section.Add(section);
                    files.Add(name, file);
                    return file;
                }
                var good = Add("good.dat", true);
                // The expected hash is copied from the collected one, so SetSha1Status should give
                // Match.
                good.Sha1 = good.File.SHA1;
                good.SetSha1Status(db);
                var bad = Add("bad.dat", true);
                bad.Sha1 = "0000000000000000000000000000000000000000";
                bad.SetSha1Status(db);
                // gone.dat is never written to disk and is flagged InDir false. It is the only
                // file the test expects to be reported missing.
                Add("gone.dat", false);
                Add("iron.sig", false);                 // never reported missing
                Add("naveng.vxd", false);               // 16-bit file, never checked
                Add("other.dat", false, "[Text Hub Files]"); // not a section checked for definitions

                // Status for Win64 and the Cur folder type. CheckRequiredFiles fills its
                // MissingFiles and CorruptedFiles lists from the dictionary.
                var status = new SyvenorDefDirStatus(SdOs.OsArchitecture.Win64, SyvenorDefDirTbl.Type.Cur);
                status.CheckRequiredFiles(files);

                Assert.Equal(SyvenorDefFileTbl.Sha1Status.Match, good.Sha1Status);
                Assert.Equal(new[] { "bad.dat" }, status.CorruptedFiles);
                Assert.Equal(new[] { "gone.dat" }, status.MissingFiles);
            }
        }

        /// <summary>
        /// Two attributes and two empty ContentThreshold elements. EnableLowConnectivity is left
        /// out so that its default can be checked.
        /// </summary>
        const string Policy =
            "<LowBandwidth EnableLowBandwidth=\"true\" NetworkWeeklyBandwidthLimitKb=\"2048\">" +
            "<ContentThreshold/><ContentThreshold/>" +
            "</LowBandwidth>";

        [Fact]
        public void PolicyXmlIsReadIntoTheGeneratedClasses()
        {
            // XmlSerializer maps the XML attributes onto the generated properties. The root
            // element must match the name LowBandwidth is serialized under, or Deserialize throws.
            var policy = (LowBandwidth)new XmlSerializer(typeof(LowBandwidth)).Deserialize(new StringReader(Policy));
            Assert.True(policy.EnableLowBandwidth);
            Assert.False(policy.EnableLowConnectivity);     // not in the XML: the schema default
            Assert.Equal(2048, policy.NetworkWeeklyBandwidthLimitKb);
            Assert.Equal(2, policy.ContentThreshold.Length);
            Assert.IsAssignableFrom<Schema>(policy);
        }

        [Fact]
        public void DecryptedPolicyIsStoredThroughTheSepConfigsClasses()
        {
            // One AVAutoProtect nested in a Group and one LowBandwidth directly under Policies.
            // The test expects both to be stored.
            const string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Policies><Group>" +
                "<AVAutoProtect Name=\"AP\" EnableAutoProtect=\"false\" ApplyModeEnableAutoProtect=\"USER\"><ScanOptions/></AVAutoProtect>" +
                "</Group><LowBandwidth EnableLowBandwidth=\"true\"/></Policies>";
            using (Db db = _Sdb.OpenDb())
            {
                SepConfig.Create(db, "Protection.dat", Encoding.UTF8.GetBytes(xml));

                // Stored objects are found under the type's full name followed by "." and the file
                // name that was given to Create.
                var ap = SdVarClass.Lookup<AVAutoProtect>(db, new ObjectName(typeof(AVAutoProtect).FullName + ".Protection.dat"), App.Current.ExecutionDir);
                Assert.Equal("AP", ap.Name);
                Assert.False(ap.EnableAutoProtect);
                Assert.Equal(AVAutoProtectApplyModeEnableAutoProtect.USER, ap.ApplyModeEnableAutoProtect);
                Assert.NotNull(ap.ScanOptions);
                Assert.True(SdVarClass.Lookup<LowBandwidth>(db, new ObjectName(typeof(LowBandwidth).FullName + ".Protection.dat"), App.Current.ExecutionDir).EnableLowBandwidth);
                // Bytes that are not XML are expected to make Create throw XmlException rather
                // than return.
                Assert.Throws<System.Xml.XmlException>(() => SepConfig.Create(db, "Sdi.dat", Encoding.UTF8.GetBytes("not xml")));
            }
        }
    }
}
