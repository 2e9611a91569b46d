/*
 * Declares the ProcessModuleTbl schema. Each static property builds a fresh Field that pairs the
 * table name with a member of Fields. The FieldEnum attribute on each member sets its column type,
 * and on the two BigInteger key columns it also adds an index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table ProcessModuleTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class ProcessModuleTbl : Table
    {
        private const string _tableName = "ProcessModuleTbl";

        /// <summary>
        /// Static and hiding the inherited ToString, so ProcessModuleTbl.ToString() yields the
        /// table name without needing an instance.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field FileUidFK { get { return new Field(_tableName, Fields.FileUidFK); } }
        public static Field ProcessIDFK { get { return new Field(_tableName, Fields.ProcessIDFK); } }
        public static Field ModuleName_LTH { get { return new Field(_tableName, Fields.ModuleName_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileUidFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ProcessIDFK,
            [FieldEnum(FieldType.String)]
            ModuleName_LTH,
        }
    }
}
