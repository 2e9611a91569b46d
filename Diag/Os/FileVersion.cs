/*
 * Holds one file's version-resource fields, built in one of three ways: from a query row starting
 * at a column offset, from given company, product and version values, or from the file on disk
 * through FileVersionInfo. Lookup selects seven FsFileVersion columns for one file uid and passes
 * the first row to the row constructor with offset 0, so the AddField order there must match the
 * row constructor's read order. Write inserts the same seven columns in that order. Collected
 * tells whether any version data was found.
 */
using System.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The version resource of a file, one FsFileVersion row.
    /// </summary>
    public class FileVersion : IFileVersion
    {
        /// <summary>
        /// These setters are private and only the constructors use them, so an instance does not
        /// change once built.
        /// </summary>
        public long FileUID { get; private set; }
        public string Version { get; private set; }
        public string FileDescription { get; private set; }
        public string Comments { get; private set; }
        public string CompanyName { get; private set; }
        public string ProductName { get; private set; }
        public string ProductVersion { get; private set; }
        public bool Collected { get; private set; }

        /// <summary>
        /// Reads the version columns of FileUtils from offset on.
        /// </summary>
        public FileVersion(DataRow row, int offset)
        {
            // The read order must match the AddField order in Lookup. For example, with offset 12,
            // FileUID comes from column 12 and ProductVersion from column 18.
            FileUID = FsObject.ToLong(row[offset]);
            Version = FsObject.ToStr(row[offset + 1]);
            FileDescription = FsObject.ToStr(row[offset + 2]);
            Comments = FsObject.ToStr(row[offset + 3]);
            CompanyName = FsObject.ToStr(row[offset + 4]);
            ProductName = FsObject.ToStr(row[offset + 5]);
            ProductVersion = FsObject.ToStr(row[offset + 6]);
            // A row read here counts as collected even when every string is empty, because ToStr
            // turns null cells into empty strings.
            Collected = true;
        }

        /// <summary>
        /// A version given by its values rather than read.
        /// </summary>
        internal FileVersion(string companyName, string productName, string version)
        {
            // FileUID stays 0, and FileDescription, Comments and ProductVersion stay null here,
            // unlike the row constructor, which gives empty strings.
            CompanyName = companyName;
            ProductName = productName;
            Version = version;
            Collected = true;
        }

        /// <summary>
        /// Reads the version resource of the file on disk; Collected stays false when it has none.
        /// </summary>
        internal FileVersion(long fileUid, string path)
        {
            FileUID = fileUid;
            // GetVersionInfo throws FileNotFoundException for a path that does not exist, and
            // nothing here catches it.
            var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
            Version = info.FileVersion;
            FileDescription = info.FileDescription;
            Comments = info.Comments;
            CompanyName = info.CompanyName;
            ProductName = info.ProductName;
            ProductVersion = info.ProductVersion;
            // Only these three fields decide the flag. A file with just a description or comments
            // counts as not collected, while an empty Version with ProductVersion "1.0" gives
            // true.
            Collected = !string.IsNullOrEmpty(Version) || !string.IsNullOrEmpty(ProductVersion) || !string.IsNullOrEmpty(CompanyName);
        }

        /// <summary>
        /// The recorded version of the file with this uid, or null when none was recorded.
        /// </summary>
        public static FileVersion Lookup(Db db, long fileUid)
        {
            using (var sql = new Sql<FsFileVersion>(db))
            {
                sql.AddField(FsFileVersion.FileUIDFK);
                sql.AddField(FsFileVersion.FileVersion_LTH);
                sql.AddField(FsFileVersion.FileDescription_LTH);
                sql.AddField(FsFileVersion.Comments_LTH);
                sql.AddField(FsFileVersion.CompanyName_LTH);
                sql.AddField(FsFileVersion.ProductName_LTH);
                sql.AddField(FsFileVersion.ProductVersion_LTH);
                sql.Where.And(FsFileVersion.FileUIDFK, SqlWhere.Operator.Equals, fileUid);
                // Only the first row is used. Returning inside the loop still disposes sql through
                // the using block, and with no rows the loop is skipped and null is returned.
                foreach (DataRow row in sql.ExecuteRows().Rows)
                    return new FileVersion(row, 0);
            }
            return null;
        }

        /// <summary>
        /// Passes uid 0 and null description, comments and product version for an instance built
        /// from given values.
        /// </summary>
        internal void Write(Db db)
        {
            using (var sql = new Sql<FsFileVersion>(db))
            {
                sql.AddField(FsFileVersion.FileUIDFK, FileUID);
                sql.AddField(FsFileVersion.FileVersion_LTH, Version);
                sql.AddField(FsFileVersion.FileDescription_LTH, FileDescription);
                sql.AddField(FsFileVersion.Comments_LTH, Comments);
                sql.AddField(FsFileVersion.CompanyName_LTH, CompanyName);
                sql.AddField(FsFileVersion.ProductName_LTH, ProductName);
                sql.AddField(FsFileVersion.ProductVersion_LTH, ProductVersion);
                sql.Insert();
            }
        }
    }
}
