/*
 * Lists the entries that PupData has stored in the scan database. Run first asks PupData for the
 * stored entry count. A count of zero yields a single NoData test. Otherwise the full list is read
 * back and shown as one multi-column test with a Warning row per entry. Run never adds an Ok test,
 * so the Ok title appears only in the title table.
 */
using System.Collections.Generic;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Products
{
    public class RHC_Pup : Reporter
    {
        public RHC_Pup()
        {
            RptTitleList.AddRange( new RptTitle[]
			{
				new RptTitle( Tables.SdRptTbl.StatusType.Ok, "RHC_Pup_Title_OK_LT" ),
				new RptTitle( Tables.SdRptTbl.StatusType.Warning, "RHC_Pup_Title_Warning_LT" ),
				new RptTitle( Tables.SdRptTbl.StatusType.NoData, "RHC_Pup_Title_NoData_LT" )
			} );
        }

        /// <summary>
        /// The short name is the product key passed in through ForProduct.
        /// </summary>
        public override string ShortName
        {
            get { return ForProduct; }
        }

        public override CategoryType Category
        {
            get { return CategoryType.Agent; }
        }

        //-------------------------------
        public override string Overview
        {
            get
            {
                return "RHC_Pup_Overview_LT";
            }
        }

        //-------------------------------
        public override string Problem
        {
            get { return ""; }
        }

        //-------------------------------
        public override List<RptKb> RptKbList
        {
            get { return new List<RptKb>(); }
        }

        /// <summary>
        /// Executing Report
        /// </summary>
        /// <returns></returns>
        public override Tables.SdCmdTbl.Status Run()
        {
            // The count is checked separately from the list read. A nonzero count followed by a
            // null or empty list therefore adds no test at all.
            if( PupData.RetrievePupEntrycount( Db ) == 0 )
            {
                AddTest( new RptTestSingleCol( "Pups", StatusType.NoData, "RHC_Selsarex_Pup_NoData_LT" ) );
            }
            else
            {
                var pupList = PupData.RetrieveAllPupsFoundFromDb( Db );
                if( pupList != null && pupList.Count > 0 )
                {
                    // Define Column header for report
                    var colHeaders =
                        new List<TestColHeader>
							{
								new TestColHeader( "RHC_PUP_Name_Header_LTH", 0 ),
								new TestColHeader( "RHC_PUP_Publisher_Header_LTH", 0 ),
								new TestColHeader( "RHC_PUP_InstallDate_Header_LTH", 0 )
							};

                    var rpt = new RptTestMultipleCol( "Pups", "RHC_Pup_Title_Warning_LT", colHeaders );

                    foreach( PupData pup in pupList )
                    {
                        // Each entry becomes one Warning row holding name, publisher and install
                        // date, in the same order as the header columns above.
                        rpt.AddTestRow( new TestRow( StatusType.Warning, new[] { pup.m_sProductName, pup.m_sPublisher, pup.m_sInstallDate } ) );
                    }

                    AddTest( rpt );
                }
            }

            return Tables.SdCmdTbl.Status.Complete;
        }
    }
}
