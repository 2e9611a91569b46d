/*
 * Reports on the current product's services by handing NISServices.CurrentServices to the
 * RptServices base, which this class only configures. The constructor fixes the name, short name,
 * localization prefix and KB entry from the product settings at construction time. For a short
 * name X, it yields Name "RHC_XServices" and prefix "X_Report_Services". Overview and Title
 * re-read the settings on each access.
 */
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;


namespace Alvovio.Diag.Products
{
    public class RHC_NISServices : RptServices
    {
        private string prodshortname;

        public override string ProgressOperation
        {
            get { return "RptServices_LT"; }
        }
        
        //-------------------------------
        public RHC_NISServices() : base (NISServices.CurrentServices)
        {
            // The short name is read once and kept in prodshortname, so later changes to the
            // product settings do not rename the report.
            prodshortname = NIS.CurrentProductSettings.Prod_ShortName;
            SetCategory = CategoryType.Agent;

			Name = "RHC_" + prodshortname + "Services";
            SetShortName = prodshortname;
            LTPrefix = prodshortname + "_Report_Services";

            string prod_longname = LtString.Format( "Report_Services_KBTitle_LT",
                                                    NIS.CurrentProductSettings.Prod_LongName );

            AddKb(prod_longname, 0, "Are the Alvovio " + prod_longname, "https://support.example/kb/services-autofix");
        }

        //-------------------------------
        public override string Overview
        {
            get
            {
                return LtString.Format( "Report_Services_Overview_LT",
                                        NIS.CurrentProductSettings.Prod_LongName );
            }
        }

        //-------------------------------
		public override string Title
        {
            get
            {
                // Only Ok gets the Ok title. Every other status, including Warning and NoData,
                // uses the Error wording.
                return ( Status == StatusType.Ok )
                            ? ( LtString.Format( "Report_Services_Title_Ok_LT",
                                                 NIS.CurrentProductSettings.Prod_LongName ) )
                            : ( LtString.Format( "Report_Services_Title_Error_LT",
                                                 NIS.CurrentProductSettings.Prod_LongName ) );
            }
        }
    }
}
