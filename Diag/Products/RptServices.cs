using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Reports a product's service set: one checked section per configured service the check
    /// displays; the report's status is the worst of them.
    /// </summary>
    public abstract class RptServices : ParameterizedReporter
    {
        readonly List<ScService> _Services;

        protected RptServices(List<ScService> services)
        {
            _Services = services;
        }

        protected override string ReportName
        {
            get { return "RptServices"; }
        }

        public override SdCmdTbl.Status Run()
        {
            foreach (ScService service in _Services)
            {
                var rpt = new RptServiceWin(Db, service);
                TestResult result = rpt.Create();
                if (rpt.IsDisplayed)
                    AddTest(result);
            }
            return SdCmdTbl.Status.Ok;
        }
    }
}
