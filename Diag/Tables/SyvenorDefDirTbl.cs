/*
 * Declares SyvenorDefDirTbl's five columns, with a static Field accessor for each, plus a Type
 * enum. Two BigInteger columns, DefTypeIFK and DirUidFK, are indexed. HawkingTypeI pairs with the
 * string column HawkingType_LTH.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefDirTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefDirTbl : Table
    {
        private const string _tableName = "SyvenorDefDirTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Implicit values in declared order: BinHub 0, TextHub 1, Cur 2, Usage 3, Last 4, Curdefs
        /// 5.
        /// </summary>
        public enum Type
        {
            BinHub,
            TextHub,
            Cur,
            Usage,
            Last,
            Curdefs,
        }

        public static Field Guid { get { return new Field(_tableName, Fields.Guid); } }
        public static Field DefTypeIFK { get { return new Field(_tableName, Fields.DefTypeIFK); } }
        public static Field HawkingTypeI { get { return new Field(_tableName, Fields.HawkingTypeI); } }
        public static Field HawkingType_LTH { get { return new Field(_tableName, Fields.HawkingType_LTH); } }
        public static Field DirUidFK { get { return new Field(_tableName, Fields.DirUidFK); } }

        public enum Fields
        {
            /// <summary>
            /// Guid is a plain String column without an index; only the two BigInteger keys below
            /// are indexed.
            /// </summary>
            [FieldEnum(FieldType.String)]
            Guid,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DefTypeIFK,
            /// <summary>
            /// HawkingTypeI is the only Integer column, stored beside the string HawkingType_LTH.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            HawkingTypeI,
            [FieldEnum(FieldType.String)]
            HawkingType_LTH,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirUidFK,
        }
    }
}
