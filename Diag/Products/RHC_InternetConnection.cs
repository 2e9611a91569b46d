/*
 * Turns the PingStat rows in the report database into one report test per pinged host and one
 * overall status. Run starts from Error, and any host that answered raises the status to Ok.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Judges the ping rows ScPingStat collected: one answering host means the computer reaches
    /// the internet, none answering is an error, and no rows at all is no data.
    /// </summary>
    public class RHC_InternetConnection : ParameterizedReporter
    {
        protected override string ReportName { get { return "RHC_InternetConnection"; } }

        public RHC_InternetConnection()
        {
            SetCategory = CategoryType.OsProblem;
            // The three titles match the three statuses Run can set: NoData, Error and Ok.
            RptTitleList.AddRange(new RptTitle[]
                {
                    new RptTitle(SdRptTbl.StatusType.Ok,     "RHC_InternetConnection_TitleOk_LT"),
                    new RptTitle(SdRptTbl.StatusType.Error,  "RHC_InternetConnection_TitleError_LT"),
                    new RptTitle(SdRptTbl.StatusType.NoData, "RHC_InternetConnection_TitleNoData_LT")
                });
        }

        public override string Title { get { return TitleForStatus; } }

        public override SdCmdTbl.Status Run()
        {
            var pings = new List<PingStat>(PingStat.LookupList(Db));
            if (pings.Count == 0)
            {
                Status = SdRptTbl.StatusType.NoData;
                return SdCmdTbl.Status.Completed;
            }

            // Error is set before the loop so that the report stays Error unless some host
            // answers, and a later failing host never lowers an earlier Ok. For example, with
            // three hosts where only the second answers, the result is Ok, with one Ok test and
            // two Error tests.
            Status = SdRptTbl.StatusType.Error;
            foreach (var ping in pings)
            {
                // This is an exact, case-sensitive comparison, so any other status text counts as
                // a failed ping.
                bool answered = ping.Status == "Success";
                if (answered)
                    Status = SdRptTbl.StatusType.Ok;
                // Each test is named "Ping." plus the host name, and its message gets the host
                // name and trip time as format arguments.
                AddTest(new RptTestSingleCol("Ping." + ping.Name,
                                             answered ? SdRptTbl.StatusType.Ok : SdRptTbl.StatusType.Error,
                                             LtString.Format(answered ? "RHC_InternetConnection_PingOk_LT" : "RHC_InternetConnection_PingFailed_LT", ping.Name, ping.TripTime)));
            }
            return SdCmdTbl.Status.Completed;
        }
    }
}
