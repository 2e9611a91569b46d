/*
 * Defines the schema for version details of executable files: the table name, string columns for
 * version, description, company and product, and a static Field handle for each column. Rows are
 * tied to FsFiles through FileUIDFK, which DisplayFileColumns in FsFiles left-joins on the
 * caller's file field.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
   /// <summary>
   /// File system executable file properties (for .exe, .dll etc.)
   /// </summary>
   /// <remarks>This tables only contains files that are executable.</remarks>
   public class FsFileVersion : Table
   {
      const string _tableName = "FsFileVersion";
      public static new string ToString()
      {
         return _tableName;
      }

      public enum Fields
      {
         /// <summary>
         /// FileUIDFK is marked Unique and holds the UID of a file in FsFiles, giving at most one
         /// version row per file.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Unique)]
         FileUIDFK,

         [FieldEnum(FieldType.String)]
         FileVersion_LTH,
         [FieldEnum(FieldType.String)]
         FileDescription_LTH,
         [FieldEnum(FieldType.String)]
         Comments_LTH,
         [FieldEnum(FieldType.String)]
         CompanyName_LTH,
         [FieldEnum(FieldType.String)]
         ProductName_LTH,
         [FieldEnum(FieldType.String)]
         ProductVersion_LTH,
      }
      public FsFileVersion.Fields Columns { get; private set; }

      /// <summary>
      /// Each getter returns a fresh Field pairing the table name with the column.
      /// </summary>
      public static Field FileUIDFK { get { return new Field(_tableName, Fields.FileUIDFK); } }
      public static Field FileVersion_LTH { get { return new Field(_tableName, Fields.FileVersion_LTH); } }
      public static Field FileDescription_LTH { get { return new Field(_tableName, Fields.FileDescription_LTH); } }
      public static Field Comments_LTH { get { return new Field(_tableName, Fields.Comments_LTH); } }
      public static Field CompanyName_LTH { get { return new Field(_tableName, Fields.CompanyName_LTH); } }
      public static Field ProductName_LTH { get { return new Field(_tableName, Fields.ProductName_LTH); } }
      public static Field ProductVersion_LTH { get { return new Field(_tableName, Fields.ProductVersion_LTH); } }
   }
}
