/*
 * Defines a report step that loads the reports of the product named by ShortName and sends a
 * proactive service ping for it, leaving its own status as collected.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Diagnostics.CodeAnalysis;
using PsDoc = Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Products
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Assigned in Database.xml.", MessageId = "RPS_SendProactiveServicePing")]
    public class RPS_SendProactiveServicePing : ParameterizedReporter
    {
        public PsDoc.Display ReportType { get; set; }

        protected override string ReportName { get { return this.GetType().Name; } }

        /// <summary>
        /// Defaults are the scan-summary category, document-only display and collected status;
        /// ReportType can be reassigned before Run.
        /// </summary>
        public RPS_SendProactiveServicePing()
            :
            base()
        {
            this.SetCategory = ProdScan.CategoryType.diagScanSummary;
            this.ReportType = PsDoc.Display.docsOnly;
            this.Status = SdRptTbl.StatusType.collected;
        }

        public override SdCmdTbl.Status Run()
        {
            PsReports reports = new PsReports();
            reports.Load(this.ShortName);

            // The ping carries the ok score status, whatever the loaded reports contain.
            reports.SendProactiveServicePing(this.ReportType, this.ShortName, POScore.StatusType.ok);

            this.Status = SdRptTbl.StatusType.collected;

            return SdCmdTbl.Status.OK;
        }
    }
}
