/*
 * Shared constants for progress reporting and report-file state. ProgressBarId holds two string
 * keys. ProgressModeType has four distinct values, and every other name is an alias of ItemCount
 * or ItemProgress. Parsing any alias therefore gives one of those two values, and ToString of such
 * a value may return any name that shares it. OpenReportFileStatus is a bit set: its Not* members
 * are complement masks, and its alias names reuse the Closed and Opened bits.
 */
using System;

namespace Alvovio.Help
{
    public static class ProgressBarId
    {
        public const string Overall = "Overall";
        public const string Script = "Script";
    }

    public enum ProgressModeType
    {
        /// <summary>
        /// ItemCount is 0, ItemProgress 1, KilobyteProgress 2 and Spinner 3; aliases add no new
        /// values, so a switch over this type needs only these four cases.
        /// </summary>
        ItemCount,
        ItemProgress,
        KilobyteProgress,
        Spinner,

        // Other names callers use: a count with no known end ...
        Indefinite = ItemCount, Indeterminate = ItemCount, indeterminate = ItemCount, IndeterminateProgress = ItemCount,
        Unknown = ItemCount, CountItems = ItemCount, Marquee = ItemCount, Circular = ItemCount, CircularProgress = ItemCount,
        // ... and a position out of a known total.
        Determinate = ItemProgress, Determinable = ItemProgress, DetermineProgress = ItemProgress, Known = ItemProgress,
        CurrentOfMax = ItemProgress, ProgressBar = ItemProgress, Continuous = ItemProgress, ByItem = ItemProgress,
        Items = ItemProgress, Additive = ItemProgress, Multiple = ItemProgress, Blocks = ItemProgress,
        Collection = ItemProgress, Discrete = ItemProgress, DiscreteProgress = ItemProgress, PerCall = ItemProgress,
        Percent = ItemProgress, Percentage = ItemProgress, Value = ItemProgress, ProcessCount = ItemProgress,
        upDownAlvovio = ItemProgress,
    }

    [Flags]
    public enum OpenReportFileStatus
    {
        None = 0,
        /// <summary>
        /// All is -1, so it has every bit set and includes all three flags and their aliases.
        /// </summary>
        All = -1,
        Collecting = 1,
        Closed = 2,
        Opened = 4,
        /// <summary>
        /// Each Not* value is the complement of one bit, for clearing it with &amp;: Collecting |
        /// Opened is 5, and 5 &amp; NotCollecting is 4, which is Opened.
        /// </summary>
        NotCollecting = ~Collecting,
        NotClosed = ~Closed,
        NotOpened = ~Opened,

        // Other names callers use.
        NoReport = Closed, NoReportOpen = Closed,
        ReportOpen = Opened, ValidReport = Opened,
        /// <summary>
        /// FilterByFiredMatches has the same bit, 4, as Opened, so a flag test cannot tell the two
        /// apart.
        /// </summary>
        FilterByFiredMatches = Opened,
    }
}
