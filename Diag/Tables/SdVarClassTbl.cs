using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    // CONSIDER: This is somewhat related to SdVar.  Currently, this class writes the serialized form of
    //           the Os.* class; likely, this should be considered a separate thing.  It's hard to include that
    //           support into the existing SdVar class, so currently, it lives here.

    /// <summary>
    /// Summary description for SdVarClassTbl.
    /// </summary>
    public class SdVarClassTbl : Table
    {
        private const string _tableName = "SdVarClassTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Source { get { return new Field(_tableName, Fields.Source); } }
        public static Field XmlObject { get { return new Field(_tableName, Fields.XmlObject); } }
        public static Field XmlType { get { return new Field(_tableName, Fields.XmlType); } }
        public static Field XmlAssembly { get { return new Field(_tableName, Fields.XmlAssembly); } }
        public static Field IsJson { get { return new Field(_tableName, Fields.IsJson); } }

        /// <summary>
        /// The values are column positions used by the Field accessors and the FieldProperty
        /// attributes on SdVarClass.
        /// </summary>
        public new enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId = 0,

            /// <summary>
            /// Source is not unique, so a lookup by source may match several rows.
            /// </summary>
            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            Source = 1,

            [FieldEnum(FieldType.STR)]
            XmlObject = 2,

            [FieldEnum(FieldType.STR)]
            XmlType = 3,

            [FieldEnum(FieldType.STR)]
            XmlAssembly = 4,

            /// <summary>
            /// IsJson is mapped only from database version 2.1.213 onward, as set on SdVarClass.
            /// </summary>
            [FieldEnum(FieldType.BOOL)]
            IsJson = 5,
        }
    }
}
