/*
 * Groups a product's definition-corruption checks as seven report scripts stored as embedded
 * resources in one assembly. Add, the IAddReports entry point, appends the seven script entries to
 * AddReports and then registers every listed entry with the caller's script file. Run only runs
 * those added reports and returns Fixable, so all test results come from them. The constructor
 * formats the titles once with the current product's long name.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;

namespace Alvovio.Diag.Products
{
    public class RHC_N360DefinitionCorruption : Reporter, IAddReports
    {
        public override string ShortName
        {
            get { return N360.CurrentProductSettings.Prod_ShortName; }
        }

        public override Database.ProdScan.CategoryType Category
        {
            get { return (Database.ProdScan.CategoryType.RHCutilities); }
        }

        public override string Overview
        {
            get
            {
                return (LtString.Format("RHC_DefinitionCorruption_Overview_LT", N360.CurrentProductSettings.Prod_LongName));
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
                ObjectName kbSource = new ObjectName(this, this.ShortName);
                return new List<RptKb>()
                {
                   new RptKb("RHC_N360DefinitionCorruption_KBTitle_LT", kbSource, 0, "RHC_DefinitionCorruption_KBPurpose_LT", "https://support.example/sp/en/us/core/current/solutions/kb20080520094501EN_EndUserProfile_en_us?filter=&q=run+liveupdate")
                };
            }
        }

        /// <summary>
        /// Filled by Add and then walked in the same call to register each entry. Each call to Add
        /// appends seven entries.
        /// </summary>
        List<AddReport> AddReports = new List<AddReport>();

        public RHC_N360DefinitionCorruption() : base()
        {
            // The titles are built once at construction, so they reflect the product settings as
            // they were then. Unchecked gets the neutral title.
            RptTitleList.AddRange(new RptTitle[]
            {
                new RptTitle(SdRptTbl.StatusType.Ok, LtString.Format("RHC_DefinitionCorruption_Title_Ok_LT", N360.CurrentProductSettings.Prod_LongName)),
                new RptTitle(SdRptTbl.StatusType.Warning, LtString.Format("RHC_DefinitionCorruption_Title_Warning_LT", N360.CurrentProductSettings.Prod_LongName)),
                new RptTitle(SdRptTbl.StatusType.Error, LtString.Format("RHC_DefinitionCorruption_Title_Error_LT", N360.CurrentProductSettings.Prod_LongName)),
                new RptTitle(SdRptTbl.StatusType.Unchecked, LtString.Format("RHC_DefinitionCorruption_Title_LT", N360.CurrentProductSettings.Prod_LongName))
            });
        }

        public override SdCmdTbl.Status Run()
        {
            // This reporter adds no tests of its own; its outcome depends on the reports attached
            // through Add.
            RunAdditionalReports();
            return (SdCmdTbl.Status.Fixable);
        }

        public void Add(ScriptFileLoader scriptFileLoader, Script script, string scanGuid, string sourceFile)
        {
            // Each entry pairs the assembly name with the resource path of one report script.
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISVirusDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISAntispamDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISBASHDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIPSDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIronRevocationDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIronWhitelistDefs.xaml"));
            AddReports.Add(new AddReport("Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISSCDDefs.xaml"));
            foreach (AddReport report in AddReports)
            {
                report.AddToScriptFile(scriptFileLoader, script, scanGuid, sourceFile);
            }
        }
    }
}
