/*
 * Maps one FsFiles row to an object and writes the collected facts back. The database constructor
 * reads a row laid out as Columns, looks up the file's archive path in FsFile7zMap, and derives
 * the "collected" flags from the two blob IDs and that path. Collectors set contents, hashes and
 * signature on the object and then call Store, which updates the row by UID and adds the archive
 * path once. The static lookups get rows through FileUtils and give each file its parent
 * directory, which NativePath then joins with the file's name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.DataCollector.FileSys;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// A file as FileInfoCollector recorded it in FsFiles; contents kept in the database are Blob
    /// rows named by ContentsID and ContentsHtmlID, contents for the archive are FsFile7zMap rows.
    /// </summary>
    public class FileInfo : FsObject, IFileInfo
    {
        /// <summary>
        /// Thrown when a file's contents are asked for and were not collected.
        /// </summary>
        public class FileException : Exception
        {
            /// <summary>
            /// Only the message is kept; there is no inner exception.
            /// </summary>
            public FileException(string message) : base(message) { }
        }

        /// <summary>
        /// The columns FileUtils reads, in its order.
        /// </summary>
        internal static readonly Field[] Columns = new Field[]
        {
            FsFiles.UID, FsFiles.ParentDirectory_LTH, FsFiles.Wow64ParentDirectory_LTH,
            FsFiles.Filename_LTH, FsFiles.ShortName_LTH, FsFiles.TimeCreated_LTH, FsFiles.TimeAccessed_LTH,
            FsFiles.TimeModified_LTH, FsFiles.Attributes_LTH, FsFiles.ReparseTag_LTH, FsFiles.Exists_LTHD,
            FsFiles.Error_LTHD, FsFiles.Size_LTH, FsFiles.Contents_LTH, FsFiles.ContentsPart_LTHD,
            FsFiles.MD5_LTH, FsFiles.SHA1_LTH, FsFiles.IsProtected_LTH, FsFiles.ExecutableFileType_LTHD,
            FsFiles.ContentsHtml, FsFiles.FormatTypeI, FsFiles.SHA256_LTH, FsFiles.SigStatusI,
            FsFiles.SigStatus_LTH
        };

        /// <summary>
        /// Path of the file inside the report archive, or null when it has none; kept in step with
        /// the archive flags by the constructor and SetPathInArchive.
        /// </summary>
        string _PathInArchive;

        /// <summary>
        /// Stored as a signed long by Store, so only sizes up to long.MaxValue survive a write and
        /// a read.
        /// </summary>
        public ulong Size { get; set; }
        /// <summary>
        /// Blob row of the contents; 0 means no contents were kept in the database, which is the
        /// value RecordFile writes for a new file.
        /// </summary>
        public long ContentsID { get; set; }
        /// <summary>
        /// Blob row of the HTML form; 0 means none, as with ContentsID.
        /// </summary>
        public long ContentsHtmlID { get; set; }
        public FormatType Format { get; set; }
        /// <summary>
        /// Whether ContentsID holds the whole file or only its head or tail, as CollectFileContents
        /// decides from the size limit.
        /// </summary>
        public ContentPart ContentsPart { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        public string SHA256 { get; set; }
        public bool IsProtected { get; set; }
        public ExecutableFileType ExeFileType { get; set; }
        public SigStatusType SigStatus { get; set; }
        public string Extension { get; set; }
        public bool AreContentsCollectedInDatabase { get; set; }
        public bool IsHtmlContentCollectedInDatabase { get; set; }
        public bool AreContentsCollectedInArchive { get; set; }
        public bool AreContentsCollected { get; set; }
        public IFileVersion Version { get; set; }
        public string CollectedText { get; set; }

        /// <summary>
        /// A file not read from the database; its values are set by the subclass.
        /// </summary>
        protected FileInfo() : base(null)
        {
        }

        /// <summary>
        /// Row indices 12 to 22 are the positions of Size through SigStatusI in Columns, so the row
        /// must carry those columns in that order; adding or moving a column there shifts every
        /// index below. The last column, SigStatus_LTH, is not read because SigStatusI gives the
        /// same status as a number.
        /// </summary>
        public FileInfo(Db db, DataRow row, IDirectoryInfo parent) : base(db)
        {
            ReadCommon(row, 0);
            Size = (ulong)ToLong(row[12]);
            ContentsID = ToLong(row[13]);
            ContentPart part;
            // The part is stored as enum text; text that names no ContentPart, or is empty, reads
            // as None, while "Tail" reads as ContentPart.Tail.
            ContentsPart = Enum.TryParse(ToStr(row[14]), out part) ? part : ContentPart.None;
            MD5 = ToStr(row[15]);
            SHA1 = ToStr(row[16]);
            IsProtected = ToBool(row[17]);
            ExeFileType = (ExecutableFileType)ToLong(row[18]);
            ContentsHtmlID = ToLong(row[19]);
            Format = (FormatType)ToLong(row[20]);
            SHA256 = ToStr(row[21]);
            SigStatus = (SigStatusType)ToLong(row[22]);
            // For a Name such as "setup.exe" this gives ".exe"; a name without a dot gives an
            // empty string.
            Extension = System.IO.Path.GetExtension(Name);
            // Without a parent, Parent keeps whatever the base class set, and NativePath then
            // falls back to the bare name.
            if (parent != null)
                Parent = parent;

            // These flags are derived from the IDs and the archive path; anything that changes
            // those must recompute them, as SetPathInArchive and AddHtml do.
            AreContentsCollectedInDatabase = ContentsID != 0;
            IsHtmlContentCollectedInDatabase = ContentsHtmlID != 0;
            // One query per file read, so reading many files costs one FsFile7zMap query each.
            _PathInArchive = LookupPathInArchive();
            AreContentsCollectedInArchive = !string.IsNullOrEmpty(_PathInArchive);
            AreContentsCollected = AreContentsCollectedInDatabase || AreContentsCollectedInArchive;
        }

        public override string NativePath
        {
            get
            {
                IDirectoryInfo parent = Parent;
                // With a parent whose NativePath is "C:\Temp" and Name "a.txt" this gives
                // "C:\Temp\a.txt"; the parent's own NativePath recurses the same way up the chain.
                return parent == null ? Name : System.IO.Path.Combine(parent.NativePath, Name);
            }
        }

        string LookupPathInArchive()
        {
            // Without a database or with UID 0 there is no row to match, so the file counts as not
            // in the archive.
            if (_Db == null || UID == 0)
                return null;
            using (var sql = new Sql<FsFile7zMap>(_Db))
            {
                sql.AddField(FsFile7zMap.PathIn7z_LTH);
                sql.Where.And(FsFile7zMap.FileUID_LTH, SqlWhere.Operator.Equals, UID);
                // Only the first matching row is used; more rows for the same file are ignored.
                foreach (DataRow row in sql.ExecuteRows().Rows)
                    return ToStr(row[0]);
            }
            return null;
        }

        public string GetPathInArchive()
        {
            return _PathInArchive;
        }

        /// <summary>
        /// Null or empty clears the archive flag; the path reaches FsFile7zMap only when Store
        /// runs.
        /// </summary>
        public void SetPathInArchive(string path)
        {
            _PathInArchive = path;
            AreContentsCollectedInArchive = !string.IsNullOrEmpty(path);
            AreContentsCollected = AreContentsCollectedInDatabase || AreContentsCollectedInArchive;
        }

        /// <summary>
        /// Keeps an HTML form of the file in the database beside its text.
        /// </summary>
        public void AddHtml(Db db, Stream htmlStream, Blob.EncodingType streamEncoding)
        {
            // The whole stream is copied into memory so it can be stored as one blob; htmlStream
            // is read from its current position and is not closed here.
            using (var buffer = new MemoryStream())
            {
                htmlStream.CopyTo(buffer);
                ContentsHtmlID = Blob.InsertBlob(db, buffer.ToArray(), streamEncoding);
            }
            IsHtmlContentCollectedInDatabase = true;
            // Store writes the new ContentsHtmlID together with all the other collected fields of
            // the row.
            Store(db);
        }

        /// <summary>
        /// TimeCreatedOrModified gives the later of the two.
        /// </summary>
        public DateTime GetDate(FileDateType which)
        {
            switch (which)
            {
                case FileDateType.TimeCreated: return TimeCreated;
                case FileDateType.TimeAccessed: return TimeAccessed;
                case FileDateType.TimeModified: return TimeModified;
                // Any value other than the three plain kinds takes this branch: created 2020-05-01
                // and modified 2020-03-01 give the created time.
                default: return TimeCreated > TimeModified ? TimeCreated : TimeModified;
            }
        }

        /// <summary>
        /// Writes the collected facts (contents, hashes, signature) back to the file's row, and
        /// its archive path to FsFile7zMap.
        /// </summary>
        public void Store(Db db)
        {
            using (var sql = new Sql<FsFiles>(db))
            {
                // Size is written as a signed long to match the column.
                sql.AddField(FsFiles.Size_LTH, (long)Size);
                sql.AddField(FsFiles.Contents_LTH, ContentsID);
                sql.AddField(FsFiles.ContentsHtml, ContentsHtmlID);
                sql.AddField(FsFiles.FormatTypeI, (int)Format);
                sql.AddField(FsFiles.ContentsPart_LTHD, ContentsPart.ToString());
                sql.AddField(FsFiles.MD5_LTH, MD5);
                sql.AddField(FsFiles.SHA1_LTH, SHA1);
                sql.AddField(FsFiles.SHA256_LTH, SHA256);
                sql.AddField(FsFiles.IsProtected_LTH, IsProtected);
                sql.AddField(FsFiles.ExecutableFileType_LTHD, (int)ExeFileType);
                sql.AddField(FsFiles.SigStatusI, (int)SigStatus);
                // The status is written twice, as a number and as its enum name, so both columns
                // agree.
                sql.AddField(FsFiles.SigStatus_LTH, SigStatus.ToString());
                // Only the row with this UID changes; with UID 0 no row of a recorded file
                // matches.
                sql.Where.And(FsFiles.UID, SqlWhere.Operator.Equals, UID);
                sql.Update();
            }
            // The archive path is inserted only when FsFile7zMap has none for this UID yet, so
            // repeated Store calls add no second row and the first recorded path stays the one
            // read back. That check reads through the object's own database, not the db argument.
            if (!string.IsNullOrEmpty(_PathInArchive) && LookupPathInArchive() == null)
            {
                using (var sql = new Sql<FsFile7zMap>(db))
                {
                    sql.AddField(FsFile7zMap.FileUID_LTH, UID);
                    sql.AddField(FsFile7zMap.PathIn7z_LTH, _PathInArchive);
                    sql.Insert();
                }
            }
        }

        public static IFileInfo Lookup(Db db, long uid)
        {
            return FileUtils.Lookup(db, uid);
        }

        public static ICollection<IFileInfo> LookupReferenced(Db db, Field key, SqlWhere where = null)
        {
            return FileUtils.LookupReferenced(db, key, where);
        }

        /// <summary>
        /// The recorded file path in the recorded directory, or null.
        /// </summary>
        public static IFileInfo LookupByPath(Db db, string path, SystemView view)
        {
            string dir = System.IO.Path.GetDirectoryName(path);
            string name = System.IO.Path.GetFileName(path);
            // A path without a directory part, such as "a.txt", finds nothing; for "C:\Temp\a.txt"
            // the directory "C:\Temp" must be recorded first.
            IDirectoryInfo dirInfo = string.IsNullOrEmpty(dir) ? null : DirectoryInfo.LookupByPath(db, dir, view);
            if (dirInfo == null || string.IsNullOrEmpty(name))
                return null;
            foreach (IFileInfo file in FileUtils.LookupWithConditions(db, new SqlWhere()
                .And(FsFiles.ParentDirectory_LTH, SqlWhere.Operator.Equals, dirInfo.UID)
                .And(FsFiles.Filename_LTH, SqlWhere.Operator.Equals, name)))
            {
                // The first row with that name in that directory is taken; Parent is set so
                // NativePath can be rebuilt from the directory.
                file.Parent = dirInfo;
                return file;
            }
            return null;
        }

        /// <summary>
        /// The recorded files of a recorded directory.
        /// </summary>
        public static ICollection<IFileInfo> LookupAllInDirectory(Db db, IDirectoryInfo dir, SystemView view)
        {
            // Only files directly in the directory match, not those in its subdirectories.
            var files = FileUtils.LookupWithConditions(db, new SqlWhere().And(FsFiles.ParentDirectory_LTH, SqlWhere.Operator.Equals, dir.UID));
            foreach (IFileInfo file in files)
                file.Parent = dir;
            return files;
        }
    }
}
