/*
 * Names the table of installed operating system updates and its four typed columns. Each static
 * accessor returns a new Field that pairs the table name with one column.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table MSIOsUpdatesTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class MSIOsUpdatesTbl : Table
    {
        private const string _tableName = "MSIOsUpdatesTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field PatchName_LTH { get { return new Field(_tableName, Fields.PatchName_LTH); } }
        public static Field InstalledOn_LTH { get { return new Field(_tableName, Fields.InstalledOn_LTH); } }
        public static Field ReleaseType_LTH { get { return new Field(_tableName, Fields.ReleaseType_LTH); } }
        public static Field PatchID_LTH { get { return new Field(_tableName, Fields.PatchID_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            PatchName_LTH,
            [FieldEnum(FieldType.String)]
            InstalledOn_LTH,
            [FieldEnum(FieldType.String)]
            ReleaseType_LTH,
            /// <summary>
            /// This is the only numeric column; the install date is kept as a string, not as a
            /// DateTime.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            PatchID_LTH,
        }
    }
}
