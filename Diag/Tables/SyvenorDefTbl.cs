/*
 * Names the columns of SyvenorDefTbl as Field values and lists, in Type, the definitions kinds.
 * DefTypeI is an Integer column beside the String DefType_LTH, and the three BigInteger key
 * columns are marked with FieldIndex.Index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefTbl : Table
    {
        private const string _tableName = "SyvenorDefTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public enum Type
        {
            /// <summary>
            /// The 32 members take 0 to 31 in declaration order, so inserting one mid-list shifts
            /// the number of every later member. TableExtensions.ToLTString builds each translation
            /// id from the member itself, so renaming one changes the id that is looked up.
            /// </summary>
            EPClientSCDDefs,
            SyvenorDataVirusDefs32,
            EPClientAvengeDefs,
            EPClientVirusDefs,
            EPClientBASHDefs,
            EPClientIPSDefs,
            EPClientIronRevocationDefs,
            EPClientIronSettingsDefs,
            EPClientIronWhiteListDefs,
            EPClientEFAVTDefs,
            EPClientSRTSPSettingsDefs,
            EPClientNTPDefs,
            EPClientSMRDefs,
            EPClientHIDefs,
            EPClientEDRDefs,
            EPClientSDSDefs,
            EPClientSTICDefs,
            EPClientAdvMLDefs,
            EPClientNTRDefs,
            EPClientACDefs,
            EPClientPCHDefs,
            EPClientTDADDefs,
            SelsarexVirusDefs,
            SelsarexAntispamDefs,
            SelsarexBASHDefs,
            SelsarexIPSDefs,
            SelsarexIronRevoDefs,
            SelsarexIronWhtDefs,
            SelsarexSCDDefs,
            SelsarexWebProtectionDefs,
            SelsarexEfaVTDefs,
            SelsarexSRTSPSettingsDefs,
        }

        /// <summary>
        /// Each getter returns a new Field for this table's column on every read.
        /// </summary>
        public static Field DefTypeI { get { return new Field(_tableName, Fields.DefTypeI); } }
        public static Field DefType_LTH { get { return new Field(_tableName, Fields.DefType_LTH); } }
        public static Field UsageIdFK { get { return new Field(_tableName, Fields.UsageIdFK); } }
        public static Field DefInfoIdFK { get { return new Field(_tableName, Fields.DefInfoIdFK); } }
        public static Field DirUidFK { get { return new Field(_tableName, Fields.DirUidFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            DefTypeI,
            [FieldEnum(FieldType.String)]
            DefType_LTH,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            UsageIdFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DefInfoIdFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirUidFK,
        }
    }
}
