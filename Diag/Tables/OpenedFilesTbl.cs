/*
 * Describes table OpenedFilesTbl: its name, four static Field accessors and the Fields enum giving
 * each column's type. HandleID_LTH and OwnerPID are BigInteger columns, while the object name and
 * type are Strings.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table OpenedFilesTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class OpenedFilesTbl : Table
    {
        private const string _tableName = "OpenedFilesTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field HandleID_LTH { get { return new Field(_tableName, Fields.HandleID_LTH); } }
        public static Field ObjectName_LTH { get { return new Field(_tableName, Fields.ObjectName_LTH); } }
        public static Field ObjectType_LTH { get { return new Field(_tableName, Fields.ObjectType_LTH); } }
        /// <summary>
        /// OwnerPID is the only column here without the _LTH ending, so its property and enum
        /// member are spelled that way.
        /// </summary>
        public static Field OwnerPID { get { return new Field(_tableName, Fields.OwnerPID); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger)]
            HandleID_LTH,
            [FieldEnum(FieldType.String)]
            ObjectName_LTH,
            [FieldEnum(FieldType.String)]
            ObjectType_LTH,
            [FieldEnum(FieldType.BigInteger)]
            OwnerPID,
        }
    }
}
