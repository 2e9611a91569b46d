using System.Linq;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Summary description for SdRptTbl.
    /// </summary>
    /// <remarks>
    /// Sd_Rpt table contains the status and title for a report, in preparation for
    /// creating a health-state report so that the user knows WHERE the problem(s) lie.
    /// </remarks>
    public class SdRptTbl : Table
    {
        private const string _tableName = "SdRptTbl";

        // Flags -- so they can be compiled with 'OR'.
        [System.Flags]
        public enum StatusType
        {
            /// <summary>
            /// The flag bits ascend with decreasing severity, and UpdateStatus relies on that
            /// order.
            /// </summary>
            Error = 0x0001,  // Not so good
            Warning = 0x0002,  // Takes a look not not a problem
            NoData = 0x0004,  // Did not run (new systems)
            Ok = 0x0008,  // worked as expected
            Information = 0x0010,

            // All status' are in the 0xff
            HasNotRun = 0x0020,  // The standard tool did not run; this is is an 'error'.
            DoNotSave = 0x0040,  // Due to \dock 'R'
            DoNotDisplay = 0x0080,  // Due to \dock 'D'
            All = -1,

            // Spellings read by the command line's forced status (allok, allmissing); unknown
            // means no status is forced.
            unknown = 0,
            OK = Ok,
            Missing = NoData,

            // Other names callers use, each joined to the status it reports.
            Good = Ok, GOOD = Ok, Pass = Ok, Passed = Ok, Okay = Ok, NotCorrupt = Ok, Complete = Ok, Done = Ok, Helpful = Ok,
            Bad = Error, BAD = Error, ERROR = Error, E = Error, Failed = Error, Problem = Error, Serious = Error,
            ScriptError = Error, InternalError = Error, High = Error, Incomplete = Error, VitalNoRun = Error,
            W = Warning, WARNING = Warning, Warn = Warning, Caution = Warning, Attention = Warning, INVESTIGATE = Warning,
            STATUS_WARNING = Warning, Medium = Warning, NeedTier1 = Warning, NeedTier2 = Warning,
            Info = Information, Informational = Information, StInformational = Information, FyiPositive = Information,
            FyiNegative = Information, Gathered = Information, collected = Information, QResult = Information,
            Unknown = NoData, UNKNOWN = NoData, UnknownStatus = NoData, STATUS_UNKNOWN = NoData, Undefined = NoData,
            NotSet = NoData, Not_Checked = NoData, Unchecked = NoData, NoDataTests = NoData,
            NothingFound = NoData, NotAvailable = NoData, N = NoData, NA = NoData, NotApplicable = NoData,
            NotNeeded = NoData, Inactive = NoData, InProgress = NoData, Init = NoData, Running = NoData,
            NotRunning = HasNotRun, Canceled = HasNotRun,
            Hidden = DoNotDisplay, Hide = DoNotDisplay, Suppress = DoNotDisplay, Ignore = DoNotDisplay, Ignored = DoNotDisplay,
            A = Ok, ALL = All,  // A, W, E, N: the one-letter verdicts (A is the all-right one; ALL is the header title)
            // Not verdicts (plain lines, a not-installed product, not yet judged, nothing folded in yet):
            // ranked after every status, so UpdateStatus never lets them replace one, and Done keeps NoData.
            None = 0x0100, NotInstall = 0x0200, Ready = 0x0400, Empty = 0x0800,
            fail = Error, TaskIssue = Error, warn = Warning, Yellow = Warning, Inconclusive = Warning,
            info = Information, pass = Ok, Completed = Ok,
        }

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Source { get { return new Field(_tableName, Fields.Source); } }
        public static Field ShortNameFK { get { return new Field(_tableName, Fields.ShortNameFK); } }
        public static Field ForProductFK { get { return new Field(_tableName, Fields.ForProductFK); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field Title_LTHD { get { return new Field(_tableName, Fields.Title_LTHD); } }
        public static Field TitleForReporting { get { return new Field(_tableName, Fields.TitleForReporting); } }
        public static Field CategoryI { get { return new Field(_tableName, Fields.CategoryI); } }
        public static Field Category_LTHD { get { return new Field(_tableName, Fields.Category_LTHD); } }
        public static Field RptInfoRowId { get { return new Field(_tableName, Fields.RptInfoRowId); } }
        public static Field RptShGridRowId { get { return new Field(_tableName, Fields.RptShGridRowId); } }

        /// <summary>
        /// The enum values are the column positions used by the Field accessors above. Keep them in
        /// step with those accessors when adding or renumbering columns.
        /// </summary>
        public new enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId = 0,  // INTEGER; UNIQUE

            /// <summary>
            /// Source carries a unique index, so each source can appear in only one report row.
            /// </summary>
            [FieldEnum(FieldType.STR, FieldIndex.UNIQUE)]
            Source = 1,  // Where the data came from; TEXT;

            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            ShortNameFK = 2,  // SdShortNameTbl PRIMARY KEY - Shortname

            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            ForProductFK = 3,  // SdShortNameTbl PRIMARY KEY - Product shortname

            [FieldEnum(FieldType.INT)]
            StatusI = 4,  // INTEGER -- error, warning, ok, information

            [FieldEnum(FieldType.STR)]
            Status_LTHD = 5,  // TEXT

            [FieldEnum(FieldType.STR)]
            Title_LTHD = 6,  // Title; TEXT

            [FieldEnum(FieldType.STR)]
            TitleForReporting = 7,  // Title; TEXT

            [FieldEnum(FieldType.INT)]
            CategoryI = 8,  // INTEGER

            [FieldEnum(FieldType.STR)]
            Category_LTHD = 9,

            [FieldEnum(FieldType.LONG)]
            RptInfoRowId = 10,

            [FieldEnum(FieldType.LONG)]
            RptShGridRowId = 11,
        }

        /// <summary>
        /// Status values rank by their numeric value, so the lower value wins: Error (0x01) beats
        /// Warning (0x02), which beats NoData (0x04) and Ok (0x08). For example UpdateStatus(Ok,
        /// Warning) gives Warning, and UpdateStatus(Error, Warning) keeps Error.
        /// </summary>
        public static StatusType UpdateStatus(StatusType oldStatus, StatusType newStatus)
        {
            // This compares the raw integer values. A combined flag such as Error|DoNotSave (0x41)
            // ranks below a plain Warning, and All (-1) outranks every other value.
            return (int)newStatus < (int)oldStatus ? newStatus : oldStatus;
        }

        /// <summary>
        /// Only the five single status values get an icon. Combined flags, HasNotRun, DoNotSave,
        /// DoNotDisplay and All all fall to the default branch and get an empty string.
        /// </summary>
        public static string MapStatusToIcon(SdRptTbl.StatusType status)
        {
            switch (status)
            {
                case SdRptTbl.StatusType.Error:         return "Error48.png";             
                case SdRptTbl.StatusType.NoData:        return "Unknown48.png";            
                case SdRptTbl.StatusType.Ok:            return "Ok48.png";
                case SdRptTbl.StatusType.Warning:       return "Warning48.png";
                case SdRptTbl.StatusType.Information:   return "Information48.png";
                default: { return string.Empty; }
            }
        }
    }
}
