/*
 * Describes the directory table. Each row is one collected directory, keyed by a unique UID, with
 * its parent, path, names, times and attributes, plus block, device, permission, inode and owner
 * columns. ParentDirectory_LTH and Path_LTH are indexed, so a directory's children and a directory
 * by its path can be found without a scan, and FsRegMap.DirPath reads Path_LTH by UID. Each static
 * Field property builds a new Field that names this table and one Fields member.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
   /// <summary>
   /// File system directory properties; FsFiles rows point at their directory through
   /// ParentDirectory_LTH.
   /// </summary>
   public class FsDirectories : Table
   {
      const string _tableName = "FsDirectories";

      /// <summary>
      /// Static, so FsDirectories.ToString() gives the table name without an instance.
      /// </summary>
      public static new string ToString()
      {
         return _tableName;
      }

      /// <summary>
      /// The FieldEnum attribute on each member gives the column's type and, for UID,
      /// ParentDirectory_LTH and Path_LTH, its index; the Field properties below refer to these
      /// members.
      /// </summary>
      public enum Fields
      {
         /// <summary>
         /// A unique index, so the table cannot hold two rows with the same UID;
         /// FsRegMapTbl.ObjIdFK holds this value for folder mappings.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Unique)]
         UID,
         /// <summary>
         /// Holds the UID of the containing directory; the index serves listing the children of one
         /// directory.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
         ParentDirectory_LTH,
         [FieldEnum(FieldType.BigInteger)]
         Wow64ParentDirectory_LTH,
         [FieldEnum(FieldType.String)]
         Name_LTH,
         [FieldEnum(FieldType.String, FieldIndex.Index)]
         Path_LTH,
         [FieldEnum(FieldType.String)]
         ShortName_LTH,
         /// <summary>
         /// The three time columns are DateTimeLocal, unlike the DateTime columns of other tables
         /// such as FSDriveExtInfoTbl.CreateTime_LTH.
         /// </summary>
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeCreated_LTH,
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeAccessed_LTH,
         [FieldEnum(FieldType.DateTimeLocal)]
         TimeModified_LTH,
         [FieldEnum(FieldType.Integer)]
         Attributes_LTH,
         [FieldEnum(FieldType.Integer)]
         ReparseTag_LTH,
         [FieldEnum(FieldType.Boolean)]
         Exists_LTHD,
         [FieldEnum(FieldType.Integer)]
         Error_LTHD,
         [FieldEnum(FieldType.Boolean)]
         IsComplete_LTHD,
         [FieldEnum(FieldType.BigInteger)]
         BlocksAllocated_LTH,
         [FieldEnum(FieldType.BigInteger)]
         BlockSize_LTH,
         [FieldEnum(FieldType.BigInteger)]
         DeviceId_LTH,
         [FieldEnum(FieldType.BigInteger)]
         DeviceType_LTH,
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
      public FsDirectories.Fields Columns { get; private set; }

      /// <summary>
      /// Each call creates a new Field; there is no cached instance to share or change.
      /// </summary>
      public static Field UID { get { return new Field(_tableName, Fields.UID); } }
      public static Field ParentDirectory_LTH { get { return new Field(_tableName, Fields.ParentDirectory_LTH); } }
      public static Field Wow64ParentDirectory_LTH { get { return new Field(_tableName, Fields.Wow64ParentDirectory_LTH); } }
      public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
      public static Field Path_LTH { get { return new Field(_tableName, Fields.Path_LTH); } }
      public static Field ShortName_LTH { get { return new Field(_tableName, Fields.ShortName_LTH); } }
      public static Field TimeCreated_LTH { get { return new Field(_tableName, Fields.TimeCreated_LTH); } }
      public static Field TimeAccessed_LTH { get { return new Field(_tableName, Fields.TimeAccessed_LTH); } }
      public static Field TimeModified_LTH { get { return new Field(_tableName, Fields.TimeModified_LTH); } }
      public static Field Attributes_LTH { get { return new Field(_tableName, Fields.Attributes_LTH); } }
      public static Field ReparseTag_LTH { get { return new Field(_tableName, Fields.ReparseTag_LTH); } }
      public static Field Exists_LTHD { get { return new Field(_tableName, Fields.Exists_LTHD); } }
      public static Field Error_LTHD { get { return new Field(_tableName, Fields.Error_LTHD); } }
      public static Field IsComplete_LTHD { get { return new Field(_tableName, Fields.IsComplete_LTHD); } }
      /// <summary>
      /// This property is named BlockAllocated_LTH but returns the BlocksAllocated_LTH column, so
      /// code that goes by the Fields enum and code that goes by these properties use different
      /// spellings.
      /// </summary>
      public static Field BlockAllocated_LTH { get { return new Field(_tableName, Fields.BlocksAllocated_LTH); } }
      public static Field BlockSize_LTH { get { return new Field(_tableName, Fields.BlockSize_LTH); } }
      public static Field DeviceId_LTH { get { return new Field(_tableName, Fields.DeviceId_LTH); } }
      public static Field DeviceType_LTH { get { return new Field(_tableName, Fields.DeviceType_LTH); } }
      public static Field FileAccessPermission_LTH { get { return new Field(_tableName, Fields.FileAccessPermission_LTH); } }
      public static Field FileSpecialAttributes_LTH { get { return new Field(_tableName, Fields.FileSpecialAttributes_LTH); } }
      public static Field FileType_LTH { get { return new Field(_tableName, Fields.FileType_LTH); } }
      public static Field Inode_LTH { get { return new Field(_tableName, Fields.Inode_LTH); } }
      public static Field LinkCount_LTH { get { return new Field(_tableName, Fields.LinkCount_LTH); } }
      public static Field OwnerGroupId_LTH { get { return new Field(_tableName, Fields.OwnerGroupId_LTH); } }
      public static Field OwnerUserId_LTH { get { return new Field(_tableName, Fields.OwnerUserId_LTH); } }
   }
}
