/*
 * Works out which definition files of a folder are missing or corrupted for one OS architecture.
 * CatalogSection picks the catalog section names that apply to a folder type and architecture, and
 * SyvenorDefDirStatus takes them as Sections. CheckRequiredFiles walks each section, gathers the
 * files listed under it, skips known 16-bit files and records the names that are missing or
 * corrupted. Write stores the lists with their counts under a folder Guid, and Read splits the
 * lists back.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// DefSections and BinHubSections each start with one shared section and gain architecture
    /// sections in SetCatalogSections; TextHubSections stays as given.
    /// </summary>
    class CatalogSection
    {
        List<string> DefSections = new List<string> { "[Files]" };
        List<string> BinHubSections = new List<string> { "[Binary Hub Files - Common]" };
        List<string> TextHubSections = new List<string> { "[Text Hub Files]" };
            
        internal CatalogSection(SdOs.OsArchitecture osArch)
        {
            SetCatalogSections(osArch);
        }

        void SetCatalogSections(SdOs.OsArchitecture osArch)
        {
            // Win64 adds its section to both the definition and binary hub lists; any other
            // architecture adds the Intel section to both and [W32] to definitions only. For
            // Win32, DefSections ends as [Files], [Binary Hub Files - Intel], [W32].
            if (osArch == SdOs.OsArchitecture.Win64)
            {
                string winSection = "[Binary Hub Files - Win EMT64AP]";
                DefSections.Add(winSection);
                BinHubSections.Add(winSection);                    
            }
            else
            {
                string intelSection = "[Binary Hub Files - Intel]";
                BinHubSections.Add(intelSection);
                DefSections.Add(intelSection);
                DefSections.Add("[W32]");               
            }
        }

        internal List<string> GetDefSection(SyvenorDefDirTbl.Type type)
        {            
            // Any folder type other than BinHub or TextHub gets the definition sections; the list
            // itself is returned, not a copy.
            switch (type)
            {
                case SyvenorDefDirTbl.Type.BinHub: return BinHubSections;
                case SyvenorDefDirTbl.Type.TextHub: return TextHubSections;
                default: return DefSections;
            }
        }
    }

    public class SyvenorDefDirStatus
    {
        public SdOs.OsArchitecture OsArch { get; private set; }
        public List<string> MissingFiles { get; private set; }
        public List<string> CorruptedFiles { get; private set; }
        public List<string> Sections { get; set; }
        /// <summary>
        /// The names are stored in lower case, matching the ToLower comparison in
        /// CheckRequiredFiles.
        /// </summary>
        List<string> _Exclude16BitFiles = new List<string> { "ecbootil.vxd", "naveng.vxd", "naveng.exp", "naveng16.dll", "navex15.vxd", "navex15.exp", "navex16a.dll" };

        public SyvenorDefDirStatus(SdOs.OsArchitecture osArch)
        {
            OsArch = osArch;
            MissingFiles = new List<string>();
            CorruptedFiles = new List<string>();
            Sections = new List<string>();
        }

        public SyvenorDefDirStatus(SdOs.OsArchitecture osArch, SyvenorDefDirTbl.Type type)
            : this(osArch)
        {
            // Replaces the empty list set by the chained constructor with the sections for this
            // architecture and folder type.
            Sections = new CatalogSection(osArch).GetDefSection(type);
        }

        /// <summary>
        /// A file listed under two of the chosen sections is checked once per section, so its name
        /// can be added twice to MissingFiles or CorruptedFiles.
        /// </summary>
        [TESTED]
        public void CheckRequiredFiles(Dictionary<string, SyvenorDefFile> defFileList)
        {
           foreach (string section in Sections)
            {
                List<SyvenorDefFile> fileList = GetFilesInSection(section, defFileList);
                foreach (SyvenorDefFile file in fileList)
                {
                    // The exclusion ignores case because the name is lowered before the lookup.
                    if (_Exclude16BitFiles.Contains(file.File.Name.ToLower()))
                    {
                        continue;
                    }

                    CheckIfMissing(file);
                    CheckIfCorrupted(file);               
                }
            }
        }

        List<SyvenorDefFile> GetFilesInSection(string section, Dictionary<string, SyvenorDefFile> defFileList)
        {
            List<SyvenorDefFile> fileList = new List<SyvenorDefFile>();
            foreach (var vgrdFile in defFileList)
            {
                // Section names must match exactly, case included; the result follows the
                // dictionary's enumeration order.
                if (vgrdFile.Value.Section.FindIndex(s => s == section) != -1)
                {
                    fileList.Add(vgrdFile.Value);
                }
            }
            return fileList;
        }

        void CheckIfMissing(SyvenorDefFile defFile)
        {
            // Syvenor shouldn't need the iron.sig and iron.grd
            // but since the .grd files are missing (and most of the .sig files were for .grd files)
            // DalreLin was showing it as missing, which confused level2 techs.
            // Also, our binary defs are broken, so we don't have these files adding them to the missing list.
            // If you copy any files into the defs directory, you need to write a different test than just adding it to the MissingFiles list.
            if (defFile.File.Name.Equals("iron.sig", System.StringComparison.OrdinalIgnoreCase)
                || defFile.File.Name.Equals("iron.grd", System.StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Whether a file is missing depends only on InDir, not on its hash status.
            if (defFile.InDir == false)
            {
                MissingFiles.Add(defFile.File.Name);
            }
        }

        void CheckIfCorrupted(SyvenorDefFile defFile)
        {
            // A file must be present and have InVGrd set to count as corrupted, so a missing file
            // is never also listed as corrupted; any Sha1Status other than Match counts.
            if (defFile.InDir && defFile.InVGrd && defFile.Sha1Status != SyvenorDefFileTbl.Sha1Status.Match)
            {
                CorruptedFiles.Add(defFile.File.Name);
            }
        }

        internal void Write(Db db, string syvenorDefDirGuid)
        {
            using (var sql = new Sql<SyvenorDefDirStatusTbl>(db))
            {
                sql.AddField(SyvenorDefDirStatusTbl.GuidFK, syvenorDefDirGuid);
                sql.AddField(SyvenorDefDirStatusTbl.OsArch, OsArch.ToString());
                // The counts are stored beside the lists, but Read does not load them back.
                sql.AddField(SyvenorDefDirStatusTbl.MissingFiles, SqlInst.Delimit(MissingFiles, ","));
                sql.AddField(SyvenorDefDirStatusTbl.MissingCnt, MissingFiles.Count);
                sql.AddField(SyvenorDefDirStatusTbl.CorruptedFiles, SqlInst.Delimit(CorruptedFiles, ","));
                sql.AddField(SyvenorDefDirStatusTbl.CorruptedCnt, CorruptedFiles.Count);
                sql.AddField(SyvenorDefDirStatusTbl.Sections, SqlInst.Delimit(Sections, ","));
                sql.Insert();
            }
        }

        /// <summary>
        /// Appends one status per row for the Guid to the caller's list; a DbException is caught
        /// and ignored.
        /// </summary>
        internal static void Read(Db db, string guid, List<SyvenorDefDirStatus> statusList)
        {
            using (var sql = new Sql<SyvenorDefDirStatusTbl>(db))
            {
                sql.AddFields(SyvenorDefDirStatusTbl.OsArch, SyvenorDefDirStatusTbl.MissingFiles, SyvenorDefDirStatusTbl.CorruptedFiles, SyvenorDefDirStatusTbl.Sections);
                sql.Where.And(SyvenorDefDirStatusTbl.GuidFK, SqlWhere.Operator.EqualTo, guid);
                try
                {
                    DataTable table = sql.ExecuteRows(DbException.Throw.No);
                    foreach (DataRow row in table.Rows)
                    {
                        statusList.Add(AddDefStatus(db, row));
                    }
                }
                catch (DbException) { }
            }
        }

        static SyvenorDefDirStatus AddDefStatus(Db db, DataRow defStatusRow)
        {
            // Column positions follow the AddFields order in Read; the stored lists are split back
            // at the commas.
            return new SyvenorDefDirStatus((defStatusRow.ItemArray[0].ToString()).ChangeType<SdOs.OsArchitecture>())
            {
                // RemoveEmptyEntries turns an empty column into an empty list; for example
                // "a.dat,b.dat" becomes two entries.
                MissingFiles = defStatusRow.ItemArray[1].ToString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList(), 
                CorruptedFiles = defStatusRow.ItemArray[2].ToString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList(), 
                Sections = defStatusRow.ItemArray[3].ToString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList()
            };
        }
    }
}
