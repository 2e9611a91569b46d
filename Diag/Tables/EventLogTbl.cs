/*
 * Names the columns of the event log table and gives out Field handles for them. Each static
 * property creates a new Field from the table name and its Fields member, and each member's
 * FieldEnum attribute sets the column's storage type. Several values are kept twice in different
 * forms: the event ID as EventID_LTH (BigInteger) and EventIDH (String), the date as Date_LTH
 * (DateTime) and DateH (String), and the event type as EventTypeI (Integer) beside the string
 * columns EventTypeStrHD and EventType_LTHD.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table EventLogTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class EventLogTbl : Table
    {
        private const string _tableName = "EventLogTbl";

        /// <summary>
        /// Static, so readers and writers get the table name as EventLogTbl.ToString() with no
        /// instance.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// A new Field is built on each access, so two reads of the same property give separate
        /// objects that name the same column.
        /// </summary>
        public static Field EventTypeI { get { return new Field(_tableName, Fields.EventTypeI); } }
        public static Field LogName_LTH { get { return new Field(_tableName, Fields.LogName_LTH); } }
        public static Field EventID_LTH { get { return new Field(_tableName, Fields.EventID_LTH); } }
        public static Field Message_LTH { get { return new Field(_tableName, Fields.Message_LTH); } }
        public static Field Source_LTH { get { return new Field(_tableName, Fields.Source_LTH); } }
        public static Field EventTypeStrHD { get { return new Field(_tableName, Fields.EventTypeStrHD); } }
        public static Field EventIDH { get { return new Field(_tableName, Fields.EventIDH); } }
        public static Field DateH { get { return new Field(_tableName, Fields.DateH); } }
        public static Field Computer_LTH { get { return new Field(_tableName, Fields.Computer_LTH); } }
        public static Field User_LTH { get { return new Field(_tableName, Fields.User_LTH); } }
        public static Field Date_LTH { get { return new Field(_tableName, Fields.Date_LTH); } }
        public static Field Index_LTH { get { return new Field(_tableName, Fields.Index_LTH); } }
        public static Field EventType_LTHD { get { return new Field(_tableName, Fields.EventType_LTHD); } }
        public static Field InstanceID_LTH { get { return new Field(_tableName, Fields.InstanceID_LTH); } }
        public static Field Strings_LTH { get { return new Field(_tableName, Fields.Strings_LTH); } }
        public static Field Data_LTH { get { return new Field(_tableName, Fields.Data_LTH); } }
        public static Field CategoryI { get { return new Field(_tableName, Fields.CategoryI); } }
        public static Field UID_LTH { get { return new Field(_tableName, Fields.UID_LTH); } }
        public static Field Details_LTH { get { return new Field(_tableName, Fields.Details_LTH); } }

        /// <summary>
        /// The attribute above each member gives its column type; Index_LTH and EventIDH are typed
        /// String, while InstanceID_LTH and UID_LTH are BigInteger.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            EventTypeI,
            [FieldEnum(FieldType.String)]
            LogName_LTH,
            [FieldEnum(FieldType.BigInteger)]
            EventID_LTH,
            [FieldEnum(FieldType.String)]
            Message_LTH,
            [FieldEnum(FieldType.String)]
            Source_LTH,
            [FieldEnum(FieldType.String)]
            EventTypeStrHD,
            [FieldEnum(FieldType.String)]
            EventIDH,
            [FieldEnum(FieldType.String)]
            DateH,
            [FieldEnum(FieldType.String)]
            Computer_LTH,
            [FieldEnum(FieldType.String)]
            User_LTH,
            /// <summary>
            /// Date_LTH is the DateTime column; DateH above is a String column.
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            Date_LTH,
            [FieldEnum(FieldType.String)]
            Index_LTH,
            [FieldEnum(FieldType.String)]
            EventType_LTHD,
            [FieldEnum(FieldType.BigInteger)]
            InstanceID_LTH,
            [FieldEnum(FieldType.String)]
            Strings_LTH,
            [FieldEnum(FieldType.String)]
            Data_LTH,
            [FieldEnum(FieldType.Integer)]
            CategoryI,
            [FieldEnum(FieldType.BigInteger)]
            UID_LTH,
            [FieldEnum(FieldType.String)]
            Details_LTH,
        }
    }
}
