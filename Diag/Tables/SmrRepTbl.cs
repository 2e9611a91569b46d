/*
 * Declares SmrRepTbl, the table behind SmrRep: its column list, Field accessors for the columns
 * SmrRep filters on, and the RepType and PrevalenceType enums. SmrRep keeps each of those enums in
 * a paired integer and string column. SmrRep.Lookup finds rows either by FileIdFK or by MD5_LTH,
 * the two indexed columns.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrRepTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SmrRepTbl : Table
    {
        private const string _tableName = "SmrRepTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Implicit values in declared order: MAL_CONFLICT 0, UNKNOWN 2, TRUSTED 3, Unknown 10,
        /// Known 23. UNKNOWN and Unknown are distinct members with distinct numbers.
        /// </summary>
        public enum RepType
        {
            MAL_CONFLICT,
            MAL,
            UNKNOWN,
            TRUSTED,
            TRUSTED_S,
            GoodMany,
            BadMany,
            BadSome,
            GoodTrustAlvovio,
            GoodTrusted,
            Unknown,
            Unproven,
            Bad,
            GoodVeryLow,
            GoodLow,
            GoodUV,
            Trustworthy,
            ModeratelyTrustworthy,
            NotKnown,
            ModeratelyUntrustworthy,
            Untrustworthy,
            Suspicious,
            True,
            Known,
        }

        /// <summary>
        /// LOW 0, HIGH 1, Low 2, High 3: the upper- and mixed-case names are separate values.
        /// </summary>
        public enum PrevalenceType
        {
            LOW,
            HIGH,
            Low,
            High,
            New,
            HighlyPrevalent,
            Prevalent,
        }

        /// <summary>
        /// FirstSeen_LTH, PrevalenceI and Prevalence_LTHD have no accessor; SmrRep maps them
        /// through their Fields members directly.
        /// </summary>
        public static Field Rep_LTHD { get { return new Field(_tableName, Fields.Rep_LTHD); } }
        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }
        public static Field RepI { get { return new Field(_tableName, Fields.RepI); } }
        public static Field RepValue { get { return new Field(_tableName, Fields.RepValue); } }
        public static Field MD5_LTH { get { return new Field(_tableName, Fields.MD5_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Rep_LTHD,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
            [FieldEnum(FieldType.Integer)]
            RepI,
            [FieldEnum(FieldType.Integer)]
            RepValue,
            /// <summary>
            /// FirstSeen_LTH is the only DateTime column and holds SmrRep.FirstSeen.
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            FirstSeen_LTH,
            [FieldEnum(FieldType.Integer)]
            PrevalenceI,
            [FieldEnum(FieldType.String)]
            Prevalence_LTHD,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            MD5_LTH,
        }
    }
}
