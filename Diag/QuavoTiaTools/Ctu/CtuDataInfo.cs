using System.Linq;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// Whether the tune-up has done anything to report.
    /// </summary>
    internal static class CtuDataInfo
    {
        /// <summary>
        /// True when a clean deleted items or a startup item was changed.
        /// </summary>
        public static bool HasReportData()
        {
            return CleanupItemDataManager.GetCleanedItemsForCtuReport().Any() || StartupItemDataManager.GetModifiedItems().Any();
        }
    }
}
