/*
 * Reports whether the CPU supports SSE2 for a given product, producing a single Ok or Error test
 * row. Run sets the report name and test id from ForProduct, reads the CPU feature flags from the
 * database and tests the SSE2 bit. An exception is reported and logged, and then no row is added.
 * ForProductDisplayName uses the installed plugin's name when one is available and otherwise falls
 * back to ForProduct.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace Alvovio.Diag.Products
{
    public class RHC_SelsarexSSECheck : Reporter
    {
        protected override bool AddNameToSource
        {
            get
            {
                return true;
            }
        }

        public override string ShortName
        {
            get
            {
                return (ForProduct);
            }
        }

        public override Database.ProdScan.CategoryType Category
        {
            get
            {
                return (Database.ProdScan.CategoryType.RHCutilities);
            }
        }

        public override string Overview
        {
            get
            {
                return ("RHC_SelsarexSSECheck_Overview_LT");
            }
        }

        public override string Problem
        {
            get
            {
                return ("");
            }
        }

        public override List<RptKb> RptKbList
        {
            get
            {
                return new List<RptKb> {
               NewKb("RHC_SelsarexSSECheck_Overview_LT", 0, "Check SSE2 capabilities", "https://support.example/sp/en/us/home/current/solutions/v101962385_EndUserProfile_en_us")
            };
            }
        }

        public RHC_SelsarexSSECheck() : base()
        {
            // Set before the titles are registered, so it is already in force for any later
            // processing of this reporter.
            CheckForDuplicateCmd = false;
            RptTitleList.AddRange(new RptTitle[]
            {
                new RptTitle(SdRptTbl.StatusType.Ok, "RHC_SelsarexSSECheck_Title_Ok_LT"),
                new RptTitle(SdRptTbl.StatusType.Error, "RHC_SelsarexSSECheck_Title_Error_LT"),
                new RptTitle(SdRptTbl.StatusType.Unchecked, "RHC_SelsarexSSECheck_Title_LT")
            });
        }

        public override SdCmdTbl.Status Run()
        {
            // Name is set outside the try, so it is in place even when the feature lookup throws.
            // For example, ForProduct "ABC" gives "SelsarexSSECheck_ABC".
            Name = "SelsarexSSECheck_" + ForProduct;
            try
            {
                id = "RHC_SelsarexSSECheck_" + ForProduct;
                CpuInfo.CpuFeatures fls = CpuInfo.LookupFeatures(Db);
                // Masks the feature flags: a zero result means the SSE2 bit is clear.
                if ((fls & CpuInfo.CpuFeatures.HasIntelSSE2) == 0)
                {
                    AddTest(new RptTestSingleCol(id, SdRptTbl.StatusType.Error, LtString.Format("RHC_SelsarexSSECheck_SSE2NotPresent_LT", ForProductDisplayName)));
                }
                else
                {
                    AddTest(new RptTestSingleCol(id, SdRptTbl.StatusType.Ok, LtString.Format("RHC_SelsarexSSECheck_SSE2Present_LT", ForProductDisplayName)));
                }
            }
            catch (Exception e)
            {
                e.ReportToAlvovio(Db);
                DebugLog.Current.WriteAlways(DebugLog.EntryType.Error, e.ToString());
            }
            // Fixable is returned even after an exception, when the report holds no test row.
            return SdCmdTbl.Status.Fixable;
        }

        /// <summary>
        /// Assigned in Run and used as the id of the single test row.
        /// </summary>
        private string id;
        private string ForProductDisplayName
        {
            get
            {
                IProductPlugin plugin;
                if (!App.Current.ProductPlugins.TryGetValue(ForProduct, out plugin))
                    // Product is not installed
                    return (ForProduct);

                // Only a plugin that is a ProductWrite supplies a display name; any other plugin
                // type falls back to ForProduct.
                ProductWrite pw = plugin as ProductWrite;
                if (pw == null)
                    return (ForProduct);
                return (pw.Name);
            }
        }
    }
}
