/*
 * Names the table of Windows Installer products and its two string columns, product name and
 * product code. Each static accessor returns a new Field for one column.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table MsiProductTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class MsiProductTbl : Table
    {
        private const string _tableName = "MsiProductTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field ProductName_LTH { get { return new Field(_tableName, Fields.ProductName_LTH); } }
        public static Field ProductCode_LTH { get { return new Field(_tableName, Fields.ProductCode_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            ProductName_LTH,
            [FieldEnum(FieldType.String)]
            ProductCode_LTH,
        }
    }
}
