/*
 * Describes table NicTbl: its name, eighteen static Field properties and the Fields enum giving
 * each column's type, with Id_LTH as the only indexed column. Type, status and speed each have a
 * String column and an Integer column; nothing in this class keeps the two in step, so whoever
 * writes a row sets each one.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NicTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NicTbl : Table
    {
        private const string _tableName = "NicTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Id_LTH { get { return new Field(_tableName, Fields.Id_LTH); } }
        public static Field FileDriver_LTH { get { return new Field(_tableName, Fields.FileDriver_LTH); } }
        /// <summary>
        /// Both interface indexes are String columns, so ordering on them compares text: "10" sorts
        /// before "9".
        /// </summary>
        public static Field IndexIp4_LTH { get { return new Field(_tableName, Fields.IndexIp4_LTH); } }
        public static Field IndexIp6_LTH { get { return new Field(_tableName, Fields.IndexIp6_LTH); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field Type_LTH { get { return new Field(_tableName, Fields.Type_LTH); } }
        /// <summary>
        /// The integer type column is spelled TypeI_LTH here, where other tables use a bare TypeI;
        /// code must use this spelling.
        /// </summary>
        public static Field TypeI_LTH { get { return new Field(_tableName, Fields.TypeI_LTH); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        /// <summary>
        /// StatusI and SpeedI take the Integer side of their pairs; Speed_LTH stays a String, so
        /// numeric comparison of speed works only on SpeedI.
        /// </summary>
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Speed_LTH { get { return new Field(_tableName, Fields.Speed_LTH); } }
        public static Field SpeedI { get { return new Field(_tableName, Fields.SpeedI); } }
        public static Field Mac_LTH { get { return new Field(_tableName, Fields.Mac_LTH); } }
        /// <summary>
        /// The one name that starts in lower case; it is a String column, not a Boolean like the
        /// DNS flags below it.
        /// </summary>
        public static Field ipV4DHCPOn_LTH { get { return new Field(_tableName, Fields.ipV4DHCPOn_LTH); } }
        public static Field DnsSuffix_LTH { get { return new Field(_tableName, Fields.DnsSuffix_LTH); } }
        public static Field IsDnsEnabled_LTH { get { return new Field(_tableName, Fields.IsDnsEnabled_LTH); } }
        public static Field IsDynamicDnsEnabled_LTH { get { return new Field(_tableName, Fields.IsDynamicDnsEnabled_LTH); } }
        public static Field FwProfileType2_LTH { get { return new Field(_tableName, Fields.FwProfileType2_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Id_LTH,
            [FieldEnum(FieldType.String)]
            FileDriver_LTH,
            [FieldEnum(FieldType.String)]
            IndexIp4_LTH,
            [FieldEnum(FieldType.String)]
            IndexIp6_LTH,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Description_LTH,
            [FieldEnum(FieldType.String)]
            Type_LTH,
            [FieldEnum(FieldType.Integer)]
            TypeI_LTH,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            [FieldEnum(FieldType.Integer)]
            StatusI,
            [FieldEnum(FieldType.String)]
            Speed_LTH,
            [FieldEnum(FieldType.Integer)]
            SpeedI,
            [FieldEnum(FieldType.String)]
            Mac_LTH,
            [FieldEnum(FieldType.String)]
            ipV4DHCPOn_LTH,
            [FieldEnum(FieldType.String)]
            DnsSuffix_LTH,
            /// <summary>
            /// IsDnsEnabled_LTH and IsDynamicDnsEnabled_LTH are the only Boolean columns of NicTbl.
            /// </summary>
            [FieldEnum(FieldType.Boolean)]
            IsDnsEnabled_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsDynamicDnsEnabled_LTH,
            [FieldEnum(FieldType.String)]
            FwProfileType2_LTH,
        }
    }
}
