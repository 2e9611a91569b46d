/*
 * Sends a ping reporting that a scan lacked enough information. The constructor fills in the
 * module, the error and the parameters, including the failed command names joined with commas, and
 * sends at once, so SendPing only has to construct it.
 */
using System.Collections.Generic;
using Alvovio.Diag.Ui;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    internal class ScanRptError : Ping
    {
        public static void SendPing(string scanId, string cmdGuid, List<string> errorList)
        {
            new ScanRptError(scanId, cmdGuid, errorList);
        }

        internal ScanRptError(string scanId, string cmdGuid, List<string> errorList)
        {
            Module = "Scan_Rpt_Error";
            Error = "Not_Enough_Info";
            ParameterList.Add(new Parameter("Error", "Not_Enough_Info"));
            ParameterList.Add(new Parameter("Scan_Id", scanId));
            ParameterList.Add(new Parameter("Cmd_Guid", cmdGuid));
            ParameterList.Add(new Parameter("Error_Cmds", SdConvert.FromList(errorList, ",")));
            Send();
        }
    }
}
