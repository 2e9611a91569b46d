/*
 * Sets up the generic services report for the current product. The base class receives that
 * product's service list, and the constructor derives the report name, short name, string prefix
 * and help entry from the product short name. Title uses the Ok text only for Ok status, and every
 * other status, including Warning, uses the Error text.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class RHC_N360Services : RptServices
    {
        private string prodshortname;
        public RHC_N360Services() : base(N360Services.CurrentServices)
        {
            // A failure during setup is reported and leaves the report in Error status, so no
            // exception escapes the constructor.
            try
            {
                prodshortname = N360.CurrentProductSettings.Prod_ShortName;
                SetCategory = Database.ProdScan.CategoryType.RHCutilities;
                // A short name of "ABC" gives the name "RHC_ABCServices" and the prefix
                // "ABC_Report_Services".
                Name = "RHC_" + prodshortname + "Services";
                SetShortName = prodshortname;
                LTPrefix = prodshortname + "_Report_Services";

                string kbTitle = LtString.Format("Report_Services_KBTitle_LT", NIS.CurrentProductSettings.Prod_LongName);
                AddKb(kbTitle, 0, "Are the Alvovio " + kbTitle, "https://support.example/sp/en/us/core/current/solutions/v10987297_NIS_Retail_2014_en_us?filter=&q=autofix");
            }
            catch (System.Exception e)
            {
                e.ReportToAlvovio(Db);
                Status = SdRptTbl.StatusType.Error;
            }
        }

        public override string Overview
        {
            get { return LtString.Format("Report_Services_Overview_LT", N360.CurrentProductSettings.Prod_LongName); }
        }

        public override string Title
        {
            get
            {
                if (Status == SdRptTbl.StatusType.Ok)
                {
                    return LtString.Format("Report_Services_Title_Ok_LT", N360.CurrentProductSettings.Prod_LongName);
                }
                return LtString.Format("Report_Services_Title_Error_LT", N360.CurrentProductSettings.Prod_LongName);
            }
        }

    }
}
