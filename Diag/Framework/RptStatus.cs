/*
 * Sends a report-status ping. The constructor fills in the module name, uses the status name as
 * the error field, adds the product, report GUID and current scan id parameters, and sends at
 * once.
 */
using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Framework
{
    public class RptStatus : Ping
    {
        public static void SendPing(SdRptTbl.StatusType status, string productShortName, string rptGuid)
        {
            // Creating the object is enough, because the constructor itself calls Send.
            new RptStatus(status, productShortName, rptGuid);
        }

        internal RptStatus(SdRptTbl.StatusType status, string productShortName, string rptGuid)
        {
            Module = "Report_Status";
            Error = status.ToString();

            ParameterList.Add(new Parameter("Product_Name", productShortName));
            ParameterList.Add(new Parameter("Rpt_Guid", rptGuid));
            ParameterList.Add(new Parameter("Scan_Id", ScriptEngine.Current.ScanGuid));

            Send();
        }
    }
}
