/*
 * Declares SmrLpFileTbl: its column list with storage types, and static Field accessors that
 * SmrLpFile uses in its lookups and updates. It also holds the two enums that SmrLpFile keeps its
 * Status and StatusSource in. Each of those enums is written to a pair of columns, StatusI with
 * Status_LTHD and SourceStatusI with SourceStatus_LTHD, through two-field FieldProperty mappings
 * in SmrLpFile.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrLpFileTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SmrLpFileTbl : Table
    {
        private const string _tableName = "SmrLpFileTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Values are implicit and follow declared order: Inactive is 0, UNKNOWN 2, TRUSTED 3,
        /// Trusted 29 and Unknown 33. Names that differ only in case are therefore separate members
        /// with separate numbers. Inactive, being 0, is what a new SmrLpFile holds until a status
        /// is assigned.
        /// </summary>
        public enum StatusType
        {
            Inactive,
            Done,
            UNKNOWN,
            TRUSTED,
            MAL,
            MAL_HARD,
            StRiskLevel1,
            StKnownBad,
            StKnownRisk,
            SecurityRisk,
            NotThreat,
            Bad,
            Warning,
            Investigate,
            Good,
            BadUnsigned,
            RepBad,
            GoodSigned,
            SafeProb,
            BadProb,
            BadCert,
            SuspProb,
            Trustworthy,
            Untrustworthy,
            NotKnownAndInvestigated,
            SubmittedForAnalysis,
            Remove,
            Submit,
            Suspect,
            Trusted,
            ShouldBeRemoved,
            OK,
            Notrust,
            Unknown,
            GoodUnSigned,
            Caution,
        }

        /// <summary>
        /// Internal is 0 and so the value a new SmrLpFile starts with; Signature is 7.
        /// </summary>
        public enum StatusSourceType
        {
            Internal,
            Reputation,
            Certificate,
            Signed,
            Cloud,
            None,
            LpaTest,
            Signature,
        }

        /// <summary>
        /// No accessor is declared for FileType_LTHD; SmrLpFile's FileType mapping names it as
        /// Fields.FileType_LTHD instead.
        /// </summary>
        public static Field Score_LTH { get { return new Field(_tableName, Fields.Score_LTH); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }
        public static Field SourceStatusI { get { return new Field(_tableName, Fields.SourceStatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field SourceStatus_LTHD { get { return new Field(_tableName, Fields.SourceStatus_LTHD); } }
        public static Field Source_LTHD { get { return new Field(_tableName, Fields.Source_LTHD); } }
        public static Field FileName_LTH { get { return new Field(_tableName, Fields.FileName_LTH); } }
        public static Field FileTypeI { get { return new Field(_tableName, Fields.FileTypeI); } }
        public static Field RepIdFK { get { return new Field(_tableName, Fields.RepIdFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            Score_LTH,
            [FieldEnum(FieldType.Integer)]
            StatusI,
            /// <summary>
            /// FileIdFK is the column that both SmrLpFile filters compare against, and the only one
            /// here marked FieldIndex.Index.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
            [FieldEnum(FieldType.Integer)]
            SourceStatusI,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            [FieldEnum(FieldType.String)]
            SourceStatus_LTHD,
            [FieldEnum(FieldType.String)]
            Source_LTHD,
            [FieldEnum(FieldType.String)]
            FileName_LTH,
            [FieldEnum(FieldType.Integer)]
            FileTypeI,
            [FieldEnum(FieldType.String)]
            FileType_LTHD,
            /// <summary>
            /// RepIdFK is written by SmrLpFile's static Update overloads; UpdateScore leaves it out
            /// of its field list.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            RepIdFK,
        }
    }
}
