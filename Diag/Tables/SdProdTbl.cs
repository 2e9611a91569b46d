/*
 * Describes the product table: its name, the storage type and index of each column, and static
 * Field accessors that pair the table name with a column for building queries. Reading rows is
 * left to SdProd; LookupList passes its filter there unchanged.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The products found on the system, one row each (SdProd).
    /// </summary>
    public class SdProdTbl : Table
    {
        /// <summary>
        /// The one place the table name is set: ToString returns it and every Field accessor below
        /// pairs it with a column.
        /// </summary>
        private const string _tableName = "SdProdTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Stored in the Status column; the same values as Database.ProductStatus.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Members take 0 to 6 in declared order, so a stored number keeps its meaning only
            /// while this order stays; Unknown, at 0, is also the value of an unset Status.
            /// </summary>
            Unknown,
            Absent,
            Present,
            Installed,
            Normal,
            OK,
            Active,
        }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field ShortName { get { return new Field(_tableName, Fields.ShortName); } }
        /// <summary>
        /// Some accessor names differ from the columns they wrap: StatusI reads Fields.Status,
        /// TypeI reads Fields.ProductType and Version_LTH reads Fields.Version.
        /// </summary>
        public static Field StatusI { get { return new Field(_tableName, Fields.Status); } }
        public static Field TypeI { get { return new Field(_tableName, Fields.ProductType); } }
        public static Field Version_LTH { get { return new Field(_tableName, Fields.Version); } }
        public static Field IsDisplayed { get { return new Field(_tableName, Fields.IsDisplayed); } }

        public enum Fields
        {
            /// <summary>
            /// Source, ProductTypeName, RVersion, RId, ObsoleteDownVer and VarClassUID have no
            /// static accessor above; of all the columns, only ShortName is indexed.
            /// </summary>
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String)]
            Name,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            ShortName,
            [FieldEnum(FieldType.String)]
            Source,
            [FieldEnum(FieldType.Integer)]
            ProductType,
            [FieldEnum(FieldType.String)]
            ProductTypeName,
            [FieldEnum(FieldType.Boolean)]
            IsDisplayed,
            [FieldEnum(FieldType.Integer)]
            RVersion,
            [FieldEnum(FieldType.Integer)]
            RId,
            [FieldEnum(FieldType.String)]
            Version,
            [FieldEnum(FieldType.Integer)]
            Status,
            [FieldEnum(FieldType.String)]
            ObsoleteDownVer,
            [FieldEnum(FieldType.BigInteger)]
            VarClassUID,
        }

        /// <summary>
        /// Returns whatever list SdProd.LookupList gives for the same database and filter.
        /// </summary>
        public static List<SdProd> LookupList(Db db, SqlWhere where)
        {
            return SdProd.LookupList(db, where);
        }
    }
}
