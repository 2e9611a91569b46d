/*
 * Defines the drive table's schema: its name, its columns as members of the Fields enum tagged
 * with a storage type, and one static Field handle per column for building queries. Queries refer
 * to columns through these handles, each pairing the table name with one Fields member. Several
 * values come as an integer or big-integer column beside a string column, such as FormatI with
 * Format_LTHD and TotalSizeI_LTH with TotalSize_LTH. Two further enums list the drive format and
 * BitLocker state values.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
   ///<summary>
   ///Drive data for the file system.
   ///</summary> 
   public class FsDriveTbl : Table
   {
      const string _tableName = "FsDriveTbl";
      /// <summary>
      /// This static method hides the inherited ToString, so FsDriveTbl.ToString() yields the table
      /// name, while a call made through an object or Table reference still reaches the inherited
      /// instance method.
      /// </summary>
      public static new string ToString()
      {
         return _tableName;
      }

      /// <summary>
      /// Members take implicit values in declaration order: Unknown and its alias NULL are 0,
      /// NotReady is 1, FAT is 2, and so on through the Linux entries. Inserting or reordering
      /// members therefore shifts every later number, so an integer recorded under the old order
      /// would read back as a different format.
      /// </summary>
      public enum FormatType
      {
         Unknown,
         NULL = Unknown,
         NotReady,
         FAT,
         FAT32,
         NTFS,
         CDFS,
         UDF,
         ReFS,

         /* Linux formats below */
         sysfs,
         rootfs,
         ramfs,
         bdev,
         proc,
         cgroup,
         cpuset,
         tmpfs,
         devtmpfs,
         binfmt_misc,
         debugfs,
         securityfs,
         socksfs,
         pipefs,
         anon_inodefs,
         configfs,
         devpts,
         hugetlbfs,
         autofs,
         pstore,
         mqueue,
         ext,
         ext2,
         ext3,
         ext4,
         nfs,
         nfs4,
         fuseblk,
         fuse,
         fusectl,
         iso9660,
         iso,
         usbdev,
         xfs,
         HGFS,
         exFAT,
      }

      /// <summary>
      /// Each member carries a FieldEnum attribute giving its column type, for example Integer for
      /// FormatI and BigInteger for the byte counts. Members without a FieldIndex argument take
      /// whatever default the attribute applies.
      /// </summary>
      public enum Fields
      {
         [FieldEnum(FieldType.String)]
         Name_LTH,

         [FieldEnum(FieldType.Integer)]
         TypeI,
         [FieldEnum(FieldType.String)]
         Type_LTHD,

         [FieldEnum(FieldType.Integer)]
         BusTypeI,
         [FieldEnum(FieldType.String)]
         BusType_LTHD,

         [FieldEnum(FieldType.String)]
         Label_LTH,

         [FieldEnum(FieldType.Integer)]
         FormatI,
         [FieldEnum(FieldType.String)]
         Format_LTHD,

         [FieldEnum(FieldType.BigInteger)]
         AvailableFreeSpaceI_LTH,
         [FieldEnum(FieldType.String)]
         AvailableFreeSpace_LTH,

         [FieldEnum(FieldType.BigInteger)]
         TotalFreeSpaceI_LTH,
         [FieldEnum(FieldType.String)]
         TotalFreeSpace_LTH,

         [FieldEnum(FieldType.BigInteger)]
         TotalSizeI_LTH,
         [FieldEnum(FieldType.String)]
         TotalSize_LTH,

         [FieldEnum(FieldType.Boolean)]
         IsDynamic_LTH,

         [FieldEnum(FieldType.String)]
         PartitionStyle_LTHD,
         [FieldEnum(FieldType.Integer)]
         PartitionStyleI,

         [FieldEnum(FieldType.Boolean)]
         IsCompressed_LTH,

         [FieldEnum(FieldType.String)]
         Drive_UID_LTH,

         /* BitLocker Drive encryption*/
         [FieldEnum(FieldType.Boolean, FieldIndex.Regular)]
         DiskStatus_LTH,

         /// <summary>
         /// Only the three BitLocker columns state FieldIndex.Regular explicitly.
         /// </summary>
         [FieldEnum(FieldType.Integer, FieldIndex.Regular)]
         BitLockerStatusI,
         [FieldEnum(FieldType.String, FieldIndex.Regular)]
         BitLockerStatus_LTHD,
      }
      public FsDriveTbl.Fields Columns { get; private set; }

      /// <summary>
      /// Every getter builds a new Field on each access, pairing _tableName with one Fields member,
      /// and nothing is cached.
      /// </summary>
      public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }

      public static Field TypeI { get { return new Field(_tableName, Fields.TypeI); } }
      public static Field Type_LTHD { get { return new Field(_tableName, Fields.Type_LTHD); } }

      public static Field BusTypeI { get { return new Field(_tableName, Fields.BusTypeI); } }
      public static Field BusType_LTHD { get { return new Field(_tableName, Fields.BusType_LTHD); } }

      public static Field Label_LTH { get { return new Field(_tableName, Fields.Label_LTH); } }

      public static Field FormatI { get { return new Field(_tableName, Fields.FormatI); } }
      public static Field Format_LTHD { get { return new Field(_tableName, Fields.Format_LTHD); } }

      public static Field AvailableFreeSpaceI_LTH { get { return new Field(_tableName, Fields.AvailableFreeSpaceI_LTH); } }
      public static Field AvailableFreeSpace_LTH { get { return new Field(_tableName, Fields.AvailableFreeSpace_LTH); } }

      public static Field TotalFreeSpaceI_LTH { get { return new Field(_tableName, Fields.TotalFreeSpaceI_LTH); } }
      public static Field TotalFreeSpace_LTH { get { return new Field(_tableName, Fields.TotalFreeSpace_LTH); } }

      public static Field TotalSizeI_LTH { get { return new Field(_tableName, Fields.TotalSizeI_LTH); } }
      public static Field TotalSize_LTH { get { return new Field(_tableName, Fields.TotalSize_LTH); } }

      public static Field IsDynamic_LTH { get { return new Field(_tableName, Fields.IsDynamic_LTH); } }

      public static Field PartitionStyle_LTHD { get { return new Field(_tableName, Fields.PartitionStyle_LTHD); } }
      public static Field PartitionStyleI { get { return new Field(_tableName, Fields.PartitionStyleI); } }

      public static Field IsCompressed_LTH { get { return new Field(_tableName, Fields.IsCompressed_LTH); } }

      public static Field Drive_UID_LTH { get { return new Field(_tableName, Fields.Drive_UID_LTH); } }

      public static Field DiskStatus_LTH { get { return new Field(_tableName, Fields.DiskStatus_LTH); } }
      public static Field BitLockerStatusI { get { return new Field(_tableName, Fields.BitLockerStatusI); } }
      public static Field BitLockerStatus_LTHD { get { return new Field(_tableName, Fields.BitLockerStatus_LTHD); } }

      public enum BitLockerStatusType
      {
         /// <summary>
         /// NotProtected through AccessDenied count up from 0 to 3, and NoData is pinned at 10, so
         /// UnknownError evaluates to 11. Off, On and Unknown share values with 0, 1 and 2, so a
         /// stored integer cannot tell an alias from the member it equals.
         /// </summary>
         NotProtected,
         UnLocked,
         Locked,
         AccessDenied,

         //Internal use only, don't persist to database
         NoData = 10,
          // Other names callers use.
          Off = NotProtected, On = UnLocked, Unknown = Locked, UnknownError = NoData + 1,
      }
   }
}
