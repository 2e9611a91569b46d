/*
 * Warns when either of two Active Setup components listed under HKLM is marked as installed, and
 * reports Ok when neither is. Run first checks that the title lists hold text for every status it
 * may report. It then reads each component's isinstalled registry value from the scan database and
 * adds one single-column test with the text for the chosen status. Any exception is reported, and
 * the run ends with a NoData test and InternalError.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Os;
using Alvovio.Diag.Text;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{       
    public class RHC_IEESC : GenericReporter
    {
        const string ReportId = "IEESCStatus";
        public override string ProgressOperation { get { return "MsftOs_RHC_IESecurityConfiguration_LT"; }}
        public override string TitleForReporting { get { return "Can the Internet Explorer Enhanced Security Configuration interfere with web site display in Internet Explorer?"; }}
        public override CategoryType Category { get { return CategoryType.OsProblem; }}
        public override string Overview { get { return "MsftOs_IEESC_Overview_LT"; } }
        public override string Problem { get { return string.Empty; }}
        protected override string ReportName { get { return "RHC_IEESC"; } }

        /// <summary>
        /// Virtual so that a derived reporter can supply its own test texts. GetTestText and
        /// CheckValidData both read the texts through this property.
        /// </summary>
        protected virtual List<RptTitle> RptTestText
        {
            get { return BaseRptTestTitles; }
        }

        protected List<RptTitle> BaseRptTestTitles = new List<RptTitle>
                {
                    new RptTitle(SdRptTbl.StatusType.Ok, "MsftOs_IEESC_CheckIEEnhancedSecurity_Ok_LT"),                
                    new RptTitle(SdRptTbl.StatusType.Warning, "MsftOs_IEESC_CheckIEEnhancedSecurity_Warning_LT"),
                    new RptTitle(SdRptTbl.StatusType.NoData, "MsftOs_IEESC_NoData_LT"),
                };
        
        /// <summary>
        /// These titles cover Ok, Warning, NoData and Undefined. CheckValidData requires all four
        /// to be present in RptTitleList.
        /// </summary>
        public RHC_IEESC()
        {
            RptTitleList.AddRange
            ( new RptTitle[]
                {
                    new RptTitle(SdRptTbl.StatusType.Ok, "MsftOs_IEESC_TitleOk_LT"),                
                    new RptTitle(SdRptTbl.StatusType.Warning, "MsftOs_IEESC_TitleWarning_LT"),
                    new RptTitle(SdRptTbl.StatusType.NoData, "MsftOs_IEESC_NoData_LT"),
                    new RptTitle(SdRptTbl.StatusType.Undefined, "MsftOs_IEESC_StatusTitle_LT"),
                }
             );
        }

        public override Status Run()
        {
            try
            {
                // Must run before any result is added. A missing title throws ArgumentException,
                // which the catch below turns into a NoData result.
                CheckValidData();
                
                // The single-pipe or evaluates both lookups, so both registry values are always
                // read.
                bool AdminGrp = IsInstalled("{A509B1A7-37EF-4B3F-8CFC-4F3A74704073}");
                bool UserGrp = IsInstalled("{A509B1A8-37EF-4B3F-8CFC-4F3A74704073}");
                
                if ( AdminGrp | UserGrp )
                    AddTestResult(SdRptTbl.StatusType.Warning);
                else
                    AddTestResult(SdRptTbl.StatusType.Ok);
                
                return SdCmdTbl.Status.Completed; 
            }
            catch (Exception e)
            {
                // The exception is sent to the customer-facing report before the NoData test is
                // added.
                e.ReportTo(ReportException.To.Customer, this.Db);
                AddTestResult( SdRptTbl.StatusType.NoData );
                return SdCmdTbl.Status.InternalError;
            }
        }

        /// <summary>
        /// RptTestText must contain Ok, Warning and NoData. Undefined is added to the same list
        /// afterwards, so RptTitleList is checked for all four statuses.
        /// </summary>
        void CheckValidData()
        {
            List<SdRptTbl.StatusType> checkTypes =
                     new List<SdRptTbl.StatusType>
                    {
                        SdRptTbl.StatusType.Ok,
                        SdRptTbl.StatusType.Warning,
                        SdRptTbl.StatusType.NoData,
                    };

            CheckValidTitles(RptTestText, checkTypes, "RCH_IEESC.RptTestText does not have a status for {0} ");
            checkTypes.Add(SdRptTbl.StatusType.Undefined);
            CheckValidTitles(RptTitleList, checkTypes, "RCH_IEESC.RptTitleList does not have a status for {0} ");            
        }

        /// <summary>
        /// Throws on the first status that has no title, with that status formatted into the
        /// message at {0}.
        /// </summary>
        void CheckValidTitles(List<RptTitle> titles, List<SdRptTbl.StatusType> status, string exceptionMessage)
        {
            foreach (SdRptTbl.StatusType itemStatus in status)
            {
                if (!titles.TrueForAny(p => p.Status == itemStatus))
                    throw new ArgumentException(string.Format(exceptionMessage, itemStatus));
            }
           
        }

        bool IsInstalled(string guid)
        {
            // The value is read from the native 64-bit registry view of the scanned data, under
            // the Active Setup Installed Components key for the given id.
            StRegValue regVal = StRegValue.LookupByPath(this.Db, string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Active Setup\Installed Components\{0}", guid), "isinstalled", SystemView.Native64);

            // Only a present value equal to the string "1" counts as installed. A missing value or
            // any other content counts as not installed.
            return (regVal.IsPresent() && regVal.Value == "1");
        }

        void AddTestResult(SdRptTbl.StatusType status)
        {
            AddTest(new RptTestSingleCol(ReportId, status, GetTestText(status)));
        }

        /// <summary>
        /// Takes the first title whose Status matches the given status.
        /// </summary>
        string GetTestText(SdRptTbl.StatusType status)
        {            
            return RptTestText.Find(p => p.Status == status).Title;
        }
    }
}
