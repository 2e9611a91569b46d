/*
 * Defines the file table's schema and three query helpers that join it to FsDirectories and
 * FsFileVersion. The Fields enum lists the columns with storage types, and the static Field
 * properties wrap each member with the table name for use in Sql builders. DisplayFileColumns adds
 * file, version and directory columns to a caller's query and left-joins the three tables on a
 * supplied field. GetMissingFileXRefs returns rows of another table whose linked file has a
 * nonzero error code, and LookupFilePath joins files to directories and returns full paths keyed
 * by UID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
   /// <summary>
   /// File system file properties.
   /// </summary>
   public class FsFiles : Table
   {
      const string _tableName = "FsFiles";
      
      public static new string ToString()
      {
         return _tableName;
      }

      public enum Fields
      {
         /// <summary>
         /// UID is unique and is the key that other tables, such as FsFileVersion through
         /// FileUIDFK, point to.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Unique)]
         UID,

         /// <summary>
         /// ParentDirectory_LTH holds a directory UID and is the clustered index, so rows are
         /// ordered by parent directory.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Clustered)]
         ParentDirectory_LTH,
         [FieldEnum(FieldType.BigInteger)]
         Wow64ParentDirectory_LTH,

         [FieldEnum(FieldType.String)]
         Filename_LTH,
         [FieldEnum(FieldType.String)]
         Extension_LTH,
         [FieldEnum(FieldType.String)]
         ShortName_LTH,

         /// <summary>
         /// The three timestamps are stored as local date-times.
         /// </summary>
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeCreated_LTH,
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeAccessed_LTH,
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeModified_LTH,

         [FieldEnum(FieldType.BigInteger)]
         Size_LTH,

         [FieldEnum(FieldType.Integer)]
         Attributes_LTH,
         [FieldEnum(FieldType.Integer)]
         ReparseTag_LTH,

         [FieldEnum(FieldType.Boolean)]
         Exists_LTHD,
         [FieldEnum(FieldType.Integer)]
         Error_LTHD,

         [FieldEnum(FieldType.BigInteger)]
         Contents_LTH,

         [FieldEnum(FieldType.BigInteger)]
         ContentsHtml,

         [FieldEnum(FieldType.Integer)]
         FormatTypeI,

         [FieldEnum(FieldType.String)]
         ContentsPart_LTHD,

         [FieldEnum(FieldType.String)]
         MD5_LTH,
         [FieldEnum(FieldType.String)]
         SHA1_LTH,

         [FieldEnum(FieldType.Boolean)]
         IsProtected_LTH,

         [FieldEnum(FieldType.Integer)]
         ExecutableFileType_LTHD,

         [FieldEnum(FieldType.String)]
         SHA256_LTH,

         [FieldEnum(FieldType.Integer)]
         SigStatusI,
         [FieldEnum(FieldType.String)]
         SigStatus_LTH,
         
         //non-Windows OS fields
         [FieldEnum(FieldType.BigInteger)]
         BlocksAllocated_LTH,
         [FieldEnum(FieldType.BigInteger)]
         BlockSize_LTH,
         [FieldEnum(FieldType.BigInteger)]
         DeviceId_LTH,
         [FieldEnum(FieldType.BigInteger)]
         Devicetype_LTH,
         [FieldEnum(FieldType.Integer)]
         FileAccessPermission_LTH,
         [FieldEnum(FieldType.Integer)]
         FileSpecialAttributes_LTH,
         [FieldEnum(FieldType.Integer)]
         FileType_LTH,
         [FieldEnum(FieldType.BigInteger)]
         Inode_LTH,
         [FieldEnum(FieldType.Integer)]
         LinkCount_LTH,
         [FieldEnum(FieldType.BigInteger)]
         OwnerGroupId_LTH,
         [FieldEnum(FieldType.BigInteger)]
         OwnerUserId_LTH,
      }
      public FsFiles.Fields Columns { get; private set; }

      #region fields
      /// <summary>
      /// Each getter returns a new Field on every access.
      /// </summary>
      public static Field UID { get { return new Field(_tableName, Fields.UID); } }

      public static Field ParentDirectory_LTH { get { return new Field(_tableName, Fields.ParentDirectory_LTH); } }
      public static Field Wow64ParentDirectory_LTH { get { return new Field(_tableName, Fields.Wow64ParentDirectory_LTH); } }

      public static Field Filename_LTH { get { return new Field(_tableName, Fields.Filename_LTH); } }
      public static Field Extension_LTH { get { return new Field(_tableName, Fields.Extension_LTH); } }
      public static Field ShortName_LTH { get { return new Field(_tableName, Fields.ShortName_LTH); } }

      public static Field TimeCreated_LTH { get { return new Field(_tableName, Fields.TimeCreated_LTH); } }
      public static Field TimeAccessed_LTH { get { return new Field(_tableName, Fields.TimeAccessed_LTH); } }
      public static Field TimeModified_LTH { get { return new Field(_tableName, Fields.TimeModified_LTH); } }

      public static Field Size_LTH { get { return new Field(_tableName, Fields.Size_LTH); } }

      public static Field Attributes_LTH { get { return new Field(_tableName, Fields.Attributes_LTH); } }
      public static Field ReparseTag_LTH { get { return new Field(_tableName, Fields.ReparseTag_LTH); } }

      public static Field Exists_LTHD { get { return new Field(_tableName, Fields.Exists_LTHD); } }
      public static Field Error_LTHD { get { return new Field(_tableName, Fields.Error_LTHD); } }

      public static Field Contents_LTH { get { return new Field(_tableName, Fields.Contents_LTH); } }
      public static Field ContentsHtml { get { return new Field(_tableName, Fields.ContentsHtml); } }
      public static Field FormatTypeI { get { return new Field(_tableName, Fields.FormatTypeI); } }
      public static Field ContentsPart_LTHD { get { return new Field(_tableName, Fields.ContentsPart_LTHD); } }

      public static Field MD5_LTH { get { return new Field(_tableName, Fields.MD5_LTH); } }
      public static Field SHA1_LTH { get { return new Field(_tableName, Fields.SHA1_LTH); } }
      public static Field IsProtected_LTH { get { return new Field(_tableName, Fields.IsProtected_LTH); } }

      public static Field ExecutableFileType_LTHD { get { return new Field(_tableName, Fields.ExecutableFileType_LTHD); } }

      public static Field SHA256_LTH { get { return new Field(_tableName, Fields.SHA256_LTH); } }

      public static Field SigStatusI { get { return new Field(_tableName, Fields.SigStatusI); } }
      public static Field SigStatus_LTH { get { return new Field(_tableName, Fields.SigStatus_LTH); } }

      //non-Windows OS fields
      public static Field BlockAllocated_LTH { get { return new Field(_tableName, Fields.BlocksAllocated_LTH); } } 
      public static Field BlockSize_LTH { get { return new Field(_tableName, Fields.BlockSize_LTH); } }
      public static Field DeviceId_LTH { get { return new Field(_tableName, Fields.DeviceId_LTH); } }
      /// <summary>
      /// The property is spelled DeviceType_LTH while the enum member it wraps is Devicetype_LTH.
      /// </summary>
      public static Field DeviceType_LTH { get { return new Field(_tableName, Fields.Devicetype_LTH); } } 
      public static Field FileAccessPermission_LTH { get { return new Field(_tableName, Fields.FileAccessPermission_LTH); } }
      public static Field FileSpecialAttributes_LTH { get { return new Field(_tableName, Fields.FileSpecialAttributes_LTH); } }
      public static Field FileType_LTH { get { return new Field(_tableName, Fields.FileType_LTH); } }
      public static Field Inode_LTH { get { return new Field(_tableName, Fields.Inode_LTH); } }
      public static Field LinkCount_LTH { get { return new Field(_tableName, Fields.LinkCount_LTH); } }
      public static Field OwnerGroupId_LTH { get { return new Field(_tableName, Fields.OwnerGroupId_LTH); } }
      public static Field OwnerUserId_LTH { get { return new Field(_tableName, Fields.OwnerUserId_LTH); } }
      #endregion

      ///<summary>
      /// Appends fields to a Sql object
      ///</summary>
      /// <param name="sql">Sql object</param>
      /// <param name="onField">Join on field</param>
      /// <param name="isProtected">Include isProtected column</param>
      public static void DisplayFileColumns(Sql sql, Field onField, bool isProtected = false)
      {
         // The two branches differ only in whether IsProtected_LTH is added as the first column.
         if (isProtected)
         {
            sql.AddFields(IsProtected_LTH, FsFileVersion.CompanyName_LTH, FsFileVersion.ProductName_LTH,
            FsFileVersion.ProductVersion_LTH, FsFileVersion.FileVersion_LTH,
            FsFileVersion.FileDescription_LTH, FsDirectories.Path_LTH,
            Filename_LTH);
         }
         else
         {
            sql.AddFields(FsFileVersion.CompanyName_LTH, FsFileVersion.ProductName_LTH,
            FsFileVersion.ProductVersion_LTH, FsFileVersion.FileVersion_LTH,
            FsFileVersion.FileDescription_LTH, FsDirectories.Path_LTH,
            Filename_LTH);
         }

         // Left outer joins keep the caller's rows even when no matching file, version or
         // directory row exists, leaving those columns empty. Both FsFiles.UID and
         // FsFileVersion.FileUIDFK join to the same onField, so the version row matches the file
         // by its UID.
         sql.Join(SqlInst.JoinType.LeftOuter, UID, onField);
         sql.Join(SqlInst.JoinType.LeftOuter, FsFileVersion.FileUIDFK, onField);
         // This join uses ParentDirectory_LTH from FsFiles and comes after the FsFiles join that
         // supplies it.
         sql.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, ParentDirectory_LTH);
      }

      /// <summary>
      /// Get file cross reference items where the file object has a lookup error.
      /// </summary>
      /// <typeparam name="T">Table to search for Errored as existing cross reference.</typeparam>
      /// <typeparam name="U">Table for file UIDs</typeparam>
      /// <param name="db">Db object</param>
      /// <param name="joinOnField">Field that joins to table U</param>
      /// <returns>List of object of table U</returns>
      /// <example>
      ///   var missingFiles = GetMissingFileXRefs<FsCertFile, FsCerts>(_db, FsCertFile.CertUIDFK);
      ///</example>
      internal static System.Collections.Generic.ICollection<T> GetMissingFileXRefs<T, U>(Db db, Field joinOnField) where T:TableRow<T, U>, new()  where U:Table
      {
         // The query is built over table U, and the rows it returns are read as type T.
         Sql<U> sql = new Sql<U>(db);
         // An inner join drops rows of U whose joinOnField matches no FsFiles row, so only cross
         // references with a file row are tested for errors.
         sql.Join(SqlInst.JoinType.Inner, UID, joinOnField);
         sql.Where.Or(Error_LTHD, SqlWhere.Operator.NotEqual, 0); //0=ok
         // LookupList runs the query and converts each row of U into a T object.
         return TableRow<T, U>.LookupList(sql);
      }

      /// <summary>
      /// Return the directory path and filename as a string
      /// </summary>
      /// <param name="db">Db object</param>
      /// <param name="uid">F UID</param>
      /// <returns>Dictionary with UID as keys and the directory path as value (eg "c:\windows\system32").</returns>
      public static Dictionary<long, string> LookupFilePath(Db db, System.Collections.Generic.ICollection<long> uid)
      {
         // UIDs with no matching file, or whose parent directory has no row in FsDirectories, are
         // absent from the returned dictionary.
         var results = new Dictionary<long, string>();

         // The Sql object is disposed when the block ends, after the rows have been read into the
         // DataTable.
         using (var sql = new Sql<FsFiles>(db))
         {
            // The order of AddField calls sets the column positions read below: 0 is UID, 1 is the
            // directory path and 2 is the filename.
            sql.AddField(UID);
            sql.AddField(FsDirectories.Path_LTH);
            sql.AddField(Filename_LTH);
            // An inner join keeps only files whose ParentDirectory_LTH matches a directory UID.
            sql.Join(SqlInst.JoinType.Inner, FsDirectories.UID, ParentDirectory_LTH);
            sql.Where.And(UID, SqlWhere.Operator.In,  SqlBase.EscapeValues(uid));
            
            DataTable dt = sql.ExecuteRows();

            foreach (DataRow row in dt.Rows)
            {
               // For path c:\windows\system32 and filename notepad.exe the value is
               // c:\windows\system32\notepad.exe. A null column becomes DBNull, which formats as
               // an empty string. The (long) cast unboxes, so it needs the UID column to come back
               // as a 64-bit integer. If the same UID appears in more than one row, the indexer
               // assignment overwrites the earlier value without throwing.
               results[(long)row.ItemArray[0]] = String.Format("{0}\\{1}", row.ItemArray[1], row.ItemArray[2]);
            }
         }
         
         // Despite the summary, each value is the full file path rather than the directory alone.
         return results;
      }
   }
}
