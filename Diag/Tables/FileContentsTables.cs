using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Contents of collected files, written and read by Blob (rowid is the blob id).
    /// </summary>
    public class Blobs : Table
    {
        private const string _tableName = "Blobs";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Size_LTH { get { return new Field(_tableName, Fields.Size_LTH); } }
        public static Field Encoding_LTH { get { return new Field(_tableName, Fields.Encoding_LTH); } }
        public static Field Data_LTH { get { return new Field(_tableName, Fields.Data_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger)]
            Size_LTH,
            [FieldEnum(FieldType.String)]
            Encoding_LTH,
            [FieldEnum(FieldType.Blob)]
            Data_LTH,
        }
    }

    /// <summary>
    /// Text files taken from collected files, by the UID of the file.
    /// </summary>
    public class TextFiles : Table
    {
        private const string _tableName = "TextFiles";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field FileUID_LTH { get { return new Field(_tableName, Fields.FileUID_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileUID_LTH,
        }
    }
}
