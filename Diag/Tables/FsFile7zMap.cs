using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
   ///<summary>
   ///Maps regular List files (no GUIDs in paths) to files in 7z archives.
   ///</summary>
   public class FsFile7zMap : Table
   {
      const string _tableName = "FsFile7zMap";
      public static new string ToString()
      {
         return _tableName;
      }

      public enum Fields
      {
         /// <summary>
         /// Unique index, so each file has at most one archive path; a second row for the same UID
         /// is rejected.
         /// </summary>
         [FieldEnum(FieldType.BigInteger, FieldIndex.Unique)]
         FileUID_LTH,
         [FieldEnum(FieldType.String)]
         PathIn7z_LTH,
      }
      public Fields Columns { get; private set; }

      public static Field FileUID_LTH { get { return new Field(_tableName, Fields.FileUID_LTH); } }
      public static Field PathIn7z_LTH { get { return new Field(_tableName, Fields.PathIn7z_LTH); } }
   }
}
