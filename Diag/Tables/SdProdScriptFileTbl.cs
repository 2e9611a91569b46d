/*
 * Declares the SdProdScriptFileTbl schema. RowId is the primary key, and ProdScanRowIdFK and
 * ProdRowIdFK are indexed foreign keys that tie each row to other rows. Level and StatusI are
 * indexed Int columns, so rows can be picked by level and by status through an index. Status_LTHD
 * holds the status as text beside its number. Each static property returns a new Field for one
 * column.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The script files of a product scan (SdProdScriptFile rows), run by level and status.
    /// </summary>
    public class SdProdScriptFileTbl : Table
    {
        private const string _tableName = "SdProdScriptFileTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field ProdScanRowIdFK { get { return new Field(_tableName, Fields.ProdScanRowIdFK); } }
        public static Field ProdRowIdFK { get { return new Field(_tableName, Fields.ProdRowIdFK); } }
        public static Field ResourceFile { get { return new Field(_tableName, Fields.ResourceFile); } }
        public static Field ResourceName { get { return new Field(_tableName, Fields.ResourceName); } }
        public static Field Level { get { return new Field(_tableName, Fields.Level); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field ForProduct { get { return new Field(_tableName, Fields.ForProduct); } }
        public static Field Description_LTHD { get { return new Field(_tableName, Fields.Description_LTHD); } }
        public static Field ProgressWeight_LTH { get { return new Field(_tableName, Fields.ProgressWeight_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.PrimaryKey)]
            RowId,
            [FieldEnum(FieldType.ForeignKey, FieldIndex.Index)]
            ProdScanRowIdFK,
            [FieldEnum(FieldType.ForeignKey, FieldIndex.Index)]
            ProdRowIdFK,
            [FieldEnum(FieldType.String)]
            ResourceFile,
            [FieldEnum(FieldType.String)]
            ResourceName,
            [FieldEnum(FieldType.Int, FieldIndex.Index)]
            Level,
            [FieldEnum(FieldType.Int, FieldIndex.Index)]
            StatusI,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            /// <summary>
            /// ForProduct is a plain String, unlike ProdRowIdFK, which is a foreign key.
            /// </summary>
            [FieldEnum(FieldType.String)]
            ForProduct,
            [FieldEnum(FieldType.String)]
            Description_LTHD,
            /// <summary>
            /// A String column, so a weight read from it comes back as text and must be parsed
            /// before it can be summed or compared.
            /// </summary>
            [FieldEnum(FieldType.String)]
            ProgressWeight_LTH,
        }
    }
}
