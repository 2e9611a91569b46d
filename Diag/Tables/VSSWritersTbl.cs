/*
 * Names the six columns of VSSWritersTbl as Field values built from the table name and a Fields
 * member. Five are String, and none is marked for indexing.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table VSSWritersTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class VSSWritersTbl : Table
    {
        private const string _tableName = "VSSWritersTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field NameH { get { return new Field(_tableName, Fields.NameH); } }
        public static Field StateH { get { return new Field(_tableName, Fields.StateH); } }
        public static Field ErrorH { get { return new Field(_tableName, Fields.ErrorH); } }
        public static Field IdH { get { return new Field(_tableName, Fields.IdH); } }
        public static Field InstIdH { get { return new Field(_tableName, Fields.InstIdH); } }

        public static Field StateI { get { return new Field(_tableName, Fields.StateI); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            NameH,
            [FieldEnum(FieldType.String)]
            StateH,
            [FieldEnum(FieldType.String)]
            ErrorH,
            [FieldEnum(FieldType.String)]
            IdH,
            [FieldEnum(FieldType.String)]
            InstIdH,
            /// <summary>
            /// StateI is the only Integer column, so a reader gets a number from it rather than
            /// text. Its property stands apart from the five String ones above.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            StateI,
        }
    }
}
