/*
 * Declares SystemRestoreTbl's columns and accessors, together with two enums whose explicit
 * numbers line up with the integer columns EventTypeI and RestorePointTypeI. Each of those integer
 * columns has a companion string column, EventType_LTH and RestorePointType_LTH. No column carries
 * an index flag.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SystemRestoreTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SystemRestoreTbl : Table
    {
        private const string _tableName = "SystemRestoreTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// The numbers WMI's SystemRestore class gives (the collector casts them straight in).
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Values are set explicitly, so reordering members leaves the numbers unchanged. A
            /// number outside 100 to 103 still casts into the enum without error but matches no
            /// named member.
            /// </summary>
            BEGIN_SYSTEM_CHANGE = 100,
            END_SYSTEM_CHANGE = 101,
            BEGIN_NESTED_SYSTEM_CHANGE = 102,
            END_NESTED_SYSTEM_CHANGE = 103,
        }

        public enum RestorePointType
        {
            /// <summary>
            /// The numbers have gaps: 2 through 9 and 11 have no member, so casting 11 gives an
            /// unnamed RestorePointType whose ToString is just "11".
            /// </summary>
            APPLICATION_INSTALL = 0,
            APPLICATION_UNINSTALL = 1,
            DEVICE_DRIVER_INSTALL = 10,
            MODIFY_SETTINGS = 12,
            CANCELLED_OPERATION = 13,
        }

        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field CreationTime_LTH { get { return new Field(_tableName, Fields.CreationTime_LTH); } }
        public static Field EventTypeI { get { return new Field(_tableName, Fields.EventTypeI); } }
        public static Field EventType_LTH { get { return new Field(_tableName, Fields.EventType_LTH); } }
        public static Field RestorePointTypeI { get { return new Field(_tableName, Fields.RestorePointTypeI); } }
        public static Field RestorePointType_LTH { get { return new Field(_tableName, Fields.RestorePointType_LTH); } }
        public static Field SequenceNumber_LTH { get { return new Field(_tableName, Fields.SequenceNumber_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Description_LTH,
            /// <summary>
            /// CreationTime_LTH is a String column rather than DateTime; SequenceNumber_LTH is
            /// declared Integer.
            /// </summary>
            [FieldEnum(FieldType.String)]
            CreationTime_LTH,
            [FieldEnum(FieldType.Integer)]
            EventTypeI,
            [FieldEnum(FieldType.String)]
            EventType_LTH,
            [FieldEnum(FieldType.Integer)]
            RestorePointTypeI,
            [FieldEnum(FieldType.String)]
            RestorePointType_LTH,
            [FieldEnum(FieldType.Integer)]
            SequenceNumber_LTH,
        }
    }
}
