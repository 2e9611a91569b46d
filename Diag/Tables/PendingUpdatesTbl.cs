/*
 * Describes table PendingUpdatesTbl: its name, a static Field for each of its three String
 * columns, Source_LTH, Destination_LTH and UpdateType_LTH, and the Fields enum that types them. No
 * column carries a FieldIndex mark, so no lookup on this table has a declared index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table PendingUpdatesTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class PendingUpdatesTbl : Table
    {
        private const string _tableName = "PendingUpdatesTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Source_LTH { get { return new Field(_tableName, Fields.Source_LTH); } }
        public static Field Destination_LTH { get { return new Field(_tableName, Fields.Destination_LTH); } }
        public static Field UpdateType_LTH { get { return new Field(_tableName, Fields.UpdateType_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Source_LTH,
            [FieldEnum(FieldType.String)]
            Destination_LTH,
            [FieldEnum(FieldType.String)]
            UpdateType_LTH,
        }
    }
}
