/*
 * Declares the table of stored views with a static Field accessor for each of its six columns.
 * SdView.Write fills a row: XmlType takes the object's runtime type name and XmlObject its
 * XmlSerializer text, both empty for a null object.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The stored views: each row a serialized view object and what displays it.
    /// </summary>
    public class SdViewTbl : Table
    {
        private const string _tableName = "SdViewTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field DisplayedBy { get { return new Field(_tableName, Fields.DisplayedBy); } }
        public static Field Source { get { return new Field(_tableName, Fields.Source); } }
        public static Field XmlType { get { return new Field(_tableName, Fields.XmlType); } }
        public static Field XmlAssembly { get { return new Field(_tableName, Fields.XmlAssembly); } }
        public static Field XmlObject { get { return new Field(_tableName, Fields.XmlObject); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String)]
            DisplayedBy,
            [FieldEnum(FieldType.String)]
            Source,
            [FieldEnum(FieldType.String)]
            XmlType,
            [FieldEnum(FieldType.String)]
            XmlAssembly,
            /// <summary>
            /// The only Text column, since it holds a whole serialized document; the other text
            /// columns are String.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            XmlObject,
        }
    }
}
