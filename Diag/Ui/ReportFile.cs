using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.SymLib;
using SdPath = Alvovio.Diag.Framework.Win.SdPath;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Wraps one report file from disk. TryOpenFile sets Version, and only then can
    /// TryCopySdbToTemp place the database in PrivateTempDir.
    /// </summary>
    public class ReportFile
    {
        public enum ReportFileVersion
        {
            /// <summary>
            /// Unknown is the default value, so a ReportFile that was never opened counts as a
            /// version error.
            /// </summary>
            Unknown = 0,
            Version1,   // 1.x versions
            Version20,  // 2.0.x versions
            Version21,  // 2.1.x versions
            /// <summary>
            /// Other is not listed in IsVersionError, so an archive with an unrecognised version
            /// string still opens.
            /// </summary>
            Other,      // we don't know what this is
            Invalid,
            FileNotFound,
            CouldNotOpen,
            NullFile,
        }

        internal string PrivateTempDir
        {
            get;
            private set;
        }

        public ReportFileVersion Version
        {
            get;
            private set;
        }

        public bool IsVersionError
        {
            // This must be kept in step with the enum: every failure value is listed here, and
            // Other is left out on purpose so that it is treated as usable.
            get { return (Version == ReportFileVersion.Unknown) || (Version == ReportFileVersion.NullFile) || (Version == ReportFileVersion.CouldNotOpen) || (Version == ReportFileVersion.FileNotFound) || (Version == ReportFileVersion.Invalid); }
        }

        public string VersionStr
        {
            get;
            private set;
        }

        public IArchive Archive
        {
            get { return (_ReportFileArchive != null) ? _ReportFileArchive.Archive : null; }
        }

        public string Filename
        {
            get;
            private set;
        }

        private ReportFileArchive _ReportFileArchive;

        /// <summary>
        /// For sdbz files, the SDB file extracted from the archive, in the app's private temp directory
        /// </summary>
        public string SdbFileInTemp
        {
            get;
            private set;
        }

        /// <summary>
        /// For sdbz files, the 7z archive extracted from the archive, in the app's private temp directory
        /// </summary>
        public string Files7zInTemp
        {
            get;
            private set;
        }

        public ReportFile(string filename, bool isUniqueTempDir)
        {
            this.Filename = filename;
            // A unique directory keeps the files of two reports opened at the same time from
            // landing in the same shared temp folder.
            this.PrivateTempDir = isUniqueTempDir ? GetUniqueTempDir() : App.Current.PrivateTempDir;
        }

        /// <summary>
        /// Checks that the file exists and is usable; if not, this.Version tells why.
        /// Checks whether it's a .sdbz, .sddb or .sdb file.
        /// Checks the version of the file.
        /// </summary>
        public bool TryOpenFile()
        {
            if (!IsFileUsable()) {
                // IsFileUsable always sets an error version before it returns false, so this
                // always returns false.
                return !IsVersionError;
            }

            if (Filename.EndsWith(".sdbz", StringComparison.OrdinalIgnoreCase)) {
                IArchive archive = GetArchive();
                if (archive == null) {
                    Version = ReportFileVersion.Invalid;
                    return false;
                }

                _ReportFileArchive = new ReportFileArchive(this, archive);
                Version = _ReportFileArchive.Version;
            } else if (Filename.EndsWith(".sddb", StringComparison.OrdinalIgnoreCase) || Filename.EndsWith(".sdb", StringComparison.OrdinalIgnoreCase)) {
                Version = GetDbVersion();
            } else {
                Version = ReportFileVersion.Invalid;
            }

            // The archive path also ends here: ReportFileArchive.Version may give Invalid (no
            // database inside) or Other, and only Invalid fails.
            return !IsVersionError;
        }

        /// <summary>
        /// Extract the SDB, if necessary, and copy _all_ relevant files to the private temp directory.
        /// If successful, the following properties will be set:
        ///   SdbFileInTemp
        /// Returns false if the operation fails.
        /// </summary>
        public bool TryCopySdbToTemp(BackgroundWorker bw, bool isFiles7ZExtracted)
        {
            if(IsVersionError){
                return false;
            }
            // A null Archive means a plain .sddb/.sdb file. There is nothing to extract, so
            // progress jumps straight to 100 and the file is copied as it is.
            if (Archive == null) {
                // This update the progress bar for the workers
                if (bw != null) {
                    bw.ReportProgress(100);
                }

                // copy SDB to temp; change location property
                SdbFileInTemp = CopyToPrivateTempDir();
            } else {
                // extract the SDB and 7z; change the location property
                string sdb_filename, archive_filename;
                // Files7zInTemp stays null when the extra archive was not asked for or is not in
                // the report; only SdbFileInTemp decides success.
                if (_ReportFileArchive.ExtractToTemp(bw, isFiles7ZExtracted, out sdb_filename, out archive_filename)) {
                    SdbFileInTemp = sdb_filename;
                    Files7zInTemp = archive_filename;
                }
            }
            return !String.IsNullOrEmpty(SdbFileInTemp);
        }

        /// <summary>
        /// Checks that the file given exists and is usable. If no, it sets this.Version. 
        /// </summary>
        /// <returns>true if it exists and is usable, else returns false.</returns>
        private bool IsFileUsable()
        {
            if (String.IsNullOrEmpty(Filename)) {
                Version = ReportFileVersion.NullFile;
                return false;
            }

            if (!File.Exists(Filename)) {
                Version = ReportFileVersion.FileNotFound;
                return false;
            }

            try {
                // Opening the file for reading here catches lock and permission errors before the
                // format checks, which would otherwise show up as Invalid.
                using (FileStream stream = File.OpenRead(Filename)) {
                    if (!stream.CanRead) {
                        Version = ReportFileVersion.CouldNotOpen;
                        return false;
                    }
                }
            } catch {
                Version = ReportFileVersion.CouldNotOpen;
                return false;
            }

            return true;
        }

        private IArchive GetArchive()
        {
            CompressedHeader header = new CompressedHeader(Filename);
            // Zip is tried before 7z. The header is read once and shared by both checks.
            if (new ZipHeader(header).IsCompressed)
            {
                return new ZipArchive(Filename);
            }
            if (new Zip7Header(header).IsCompressed)
            {
                return new St7z(Filename);
            }
            return null;
        }

        private string CopyToPrivateTempDir()
        {
            try {
                // ResolveCollision picks a free name, so a file already in the shared temp folder
                // is never overwritten; otherwise File.Copy would throw.
                string target_path = SdPath.ResolveCollision(PrivateTempDir, Filename);
                File.Copy(Filename, target_path);
                return target_path;
            } catch {
                // Returning null makes TryCopySdbToTemp report failure.
                return null;
            }
        }

        /// <summary>
        /// Determine scan report version by examining the given raw SQLite database.
        /// </summary>
        private ReportFileVersion GetDbVersion()
        {
            try {
                var db = new Framework.Db();
                db.Open(Filename, false, true);
                using (db) {
                    // The newest layout is checked first. A database for an older version lacks
                    // the newer table, and CheckDbVersion treats that as a mismatch.
                    if (CheckDbVersion(db, "SELECT Value FROM SdVarTbl WHERE Name='Version.Sd'", "2.1.")) {
                        return ReportFileVersion.Version21;
                    } else if (CheckDbVersion(db, "SELECT Value FROM StVar WHERE Name='Setting.St.Version'", "2.0.")) {
                        return ReportFileVersion.Version20;
                    } else if (CheckDbVersion(db, "SELECT Text FROM SD_Text WHERE Name='SD_VersionRelease'", "1.")) {
                        return ReportFileVersion.Version1;
                    }
                }
            } catch {
            }
            return ReportFileVersion.Invalid;
        }

        private bool CheckDbVersion(Db db, string query, string expectedPrefix)
        {
            string value = null;
            try {
                value = Sql.ExecuteScalar<string>(db, query);
            } catch { } // because it may not be this kind of file, so the table may not exist
            // A missing or null value becomes an empty string, which never matches a non-empty
            // prefix.
            return (value ?? "").StartsWith(expectedPrefix);
        }

        private string GetUniqueTempDir()
        {
            // The random suffix only spreads the names out; ResolveCollision is what makes the
            // folder name unique.
            string folder_name = SdPath.ResolveCollision(App.Current.PrivateTempDir, "Temp" + new Random().Next(1000));
            Directory.CreateDirectory(folder_name);
            return folder_name;
        }
    }

    internal class ReportFileArchive
    {
        private readonly ReportFile _ReportFile;

        private ReportFile.ReportFileVersion _Version;

        internal IArchive Archive
        {
            get;
            private set;
        }

        internal ReportFile.ReportFileVersion Version
        {
            get
            {
                // The result is cached only for the LZMA and Invalid outcomes. The version-string
                // branches recompute each time they are read, which means listing the archive
                // again.
                if (_Version != ReportFile.ReportFileVersion.Unknown) {
                    return _Version;
                }

                // Trying to determine the file's version number using some apparently quirky bytes 
                // in an existing 1.x based .sdbz file
                if (IsLzmaEncodedFile()) {
                    _Version = ReportFile.ReportFileVersion.Version1;
                    return _Version;
                }

                string version_str;
                if (!TryGetVersionFrom7zArchive(out version_str)) {
                    _Version = ReportFile.ReportFileVersion.Invalid;
                    return _Version;
                }

                // version_str can be null, before 2.0, for some strange reason
                if (version_str == null) {
                    // Archives without a Version file, or whose Version file could not be read,
                    // are treated as 1.x.
                    return ReportFile.ReportFileVersion.Version1;
                } else if (version_str.StartsWith("1.")) {
                    return ReportFile.ReportFileVersion.Version1;
                } else if (version_str.Equals("2.0")) {
                    return ReportFile.ReportFileVersion.Version20;
                } else if (version_str.Equals("2.1")) {
                    return ReportFile.ReportFileVersion.Version21;
                }
                return ReportFile.ReportFileVersion.Other;
            }
        }

        internal ReportFileArchive(ReportFile reportFile, IArchive archive)
        {
            _ReportFile = reportFile;
            Archive = archive;
        }

        internal bool ExtractToTemp(BackgroundWorker bw, bool isFiles7ZExtracted, out string filename_in_temp, out string archive_filename)
        {
            filename_in_temp = null;
            archive_filename = null;

            // This is checked again here because extraction may run without the version check
            // having found a database.
            string sdb_filename = GetPackedDbFilename();
            if (sdb_filename == null) {
                LtMessageBox.Show("OpenFileNoSDB_LT", UiNames.ThisApp);
                return false;
            }

            // Both target names are resolved against the temp folder first, so repeated opens do
            // not overwrite earlier extractions.
            filename_in_temp = SdPath.ResolveCollision(_ReportFile.PrivateTempDir, sdb_filename);
            string additional_files = SdPath.ResolveCollision(_ReportFile.PrivateTempDir, "Files.7z");


            try {
                ArchiveProgress progress = new ArchiveProgress(bw);

                // Both extractions share one progress object, so the bar starts again from zero
                // for Files.7z.
                if (Archive.ExtractFile(sdb_filename, filename_in_temp, (pos, range) => progress.UpdateProgress(pos, range)))
                {
                    // Failing to extract Files.7z is not an error; the report opens with only the
                    // database.
                    if (isFiles7ZExtracted &&
                        Archive.ExtractFile("Files.7z", additional_files, (pos, range) => progress.UpdateProgress(pos, range)))
                    {
                        archive_filename = additional_files;
                    }
                    // Returning true here with archive_filename still null means the database is
                    // present but the extra files are not.
                    return true;
                }
                else
                {
                    return false;
                }
            } catch {
                return false;
            }
        }

        private bool IsLzmaEncodedFile()
        {
            using (Stream stream = new FileStream(_ReportFile.Filename, FileMode.Open, FileAccess.Read)) {
                byte[] props = new byte[5];
                if (stream.Read(props, 0, props.Length) != props.Length) {
                    return false;
                }
                // Only the first three of the five header bytes are compared.
                return (props[0] == 0x5D) && (props[1] == 0x00) && (props[2] == 0x00);
            }
        }

        private bool TryGetVersionFrom7zArchive(out string version)
        {
            version = null;

            // For Sdbz files, look to see if there's an SDB file as part of the archive.
            // If not, it's probably a Processes.sdbz, so just ignore it!
            List<IZipFileInfo> packed_files;
            if (!Archive.ListPackedFiles(out packed_files)) {
                return false;
            }

            bool isDbFoundInArchive = false;
            bool isDbzFoundInArchive = false;
            bool isVersionFileFound = false;
            foreach (IZipFileInfo fileInfo in packed_files) {
                string filename = fileInfo.filename.ToLowerInvariant();
                // Check if the DB/DBZ file is in a folder (which means it is not valid).
                if (!isDbFoundInArchive && filename.EndsWith(".sdb") && !fileInfo.filename.Contains("\\")) {
                    isDbFoundInArchive = true;
                    if (isVersionFileFound) {
                        // The loop ends early once both the database and the Version file have
                        // been found. The .sddb branch has the same exit, but the Version branch
                        // below checks only for .sdb.
                        break;
                    }
                }

                if (!isDbzFoundInArchive && filename.EndsWith(".sddb") && !fileInfo.filename.Contains("\\")) {
                    isDbzFoundInArchive = true;
                    if (isVersionFileFound) {
                        break;
                    }
                }

                if (!isVersionFileFound && fileInfo.filename.ToLowerInvariant() == "version") {
                    // The Version file goes to the help library's temp folder rather than the
                    // report's own folder, and it is deleted right after it is read.
                    string version_filename = Alvovio.Help.Globals.SymHelpProperties.Current.PrivateTempDir.Path + @"\Version";
                    // while "Version" should always be at the root of the archive, no need to check the full path.
                    try {
                        Archive.ExtractFile("Version", version_filename, null);
                        version = ReadVersionFromFile(version_filename);
                        File.Delete(version_filename);
                    } catch {
                        version = null;
                    }
                    isVersionFileFound = true;
                    if (isDbFoundInArchive) {
                        break;
                    }
                }
            }

            // No DB found -> fail
            if (!isDbFoundInArchive && !isDbzFoundInArchive) {
                return false;
            }

            // A 2.0 Version file next to a .sddb database is treated as 2.1.
            if ((version ?? "").Equals("2.0") && isDbzFoundInArchive) {
                version = "2.1"; // Overwrite the version to value detected on 2.1, so additional ordering/files definitions are found
            }

            return true;
        }

        private string ReadVersionFromFile(string filename)
        {
            try {
                using (StreamReader srVersion = File.OpenText(filename)) {
                    // Only the first line counts. An empty file makes ReadLine return null, and
                    // the exception that follows turns into a null version.
                    return srVersion.ReadLine().Trim();
                }
            } catch {
                return null;
            }
        }

        private string GetPackedDbFilename()
        {
            List<IZipFileInfo> packed_files;
            if (Archive.ListPackedFiles(out packed_files)) {
                // Under some circumstance there may be many files ending with .sdb (2.0). The last one added is the valid one.
                for (int i = packed_files.Count - 1; i >= 0; i--) {
                    IZipFileInfo fileInfo = packed_files[i];
                    if (fileInfo.filename.ToLower().EndsWith(".sdb") || fileInfo.filename.ToLower().EndsWith(".sddb")) {
                        return fileInfo.filename;
                    }
                }
            }
            return null;
        }

        private class ArchiveProgress
        {
            private BackgroundWorker _bw;
            private ulong pos;
            /// <summary>
            /// Starting range at 1 keeps the first division safe before the archive reports its
            /// size.
            /// </summary>
            private ulong range = 1;	// avoid divide-by-zero errors!
            private int _percentage;

            public ArchiveProgress(BackgroundWorker bw)
            {
                _bw = bw;
            }

            private int Percentage
            {
                get { return _percentage; }
                set
                {
                    // A progress report is sent only when the whole-number percentage changes,
                    // which keeps UI updates down during large extractions.
                    if (value != _percentage) {
                        _percentage = value;
                        if (_bw != null) {
                            _bw.ReportProgress(value);
                        }
                    }
                }
            }

            public bool UpdateProgress(ulong newpos, ulong newrange)
            {
                // ulong.MaxValue marks "unchanged" for either argument, so callers can update just
                // the position or just the range.
                if (newpos != ulong.MaxValue) {
                    pos = newpos;
                }
                if (newrange != ulong.MaxValue) {
                    range = newrange;
                }
                // For example, pos 512 of range 2048 gives 25. Constrain keeps values in 0 to 100
                // even if pos runs past range.
                Percentage = ((int)((100.0 * pos) / range)).Constrain(0, 100);

                // Returning false asks the archive to stop extracting once cancellation is
                // requested.
                return (_bw == null || !_bw.CancellationPending);
            }
        }

    }
}
