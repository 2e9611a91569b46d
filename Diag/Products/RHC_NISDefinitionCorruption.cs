/*
 * Reports on the current product's definition sets by handing the work to embedded XAML scripts
 * rather than inspecting anything itself. Its titles, overview and knowledge-base entry take
 * localized keys formatted with the product names from NIS.CurrentProductSettings. Add fills the
 * AddReports list with seven script entries and passes each one to the supplied script file. Run
 * only calls the inherited RunAdditionalReports and then reports completion.
 */
using System.Collections.Generic;
using System.Linq;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
//////////////////////////////////////////////////////////////////////////

namespace Alvovio.Diag.Products
{
    public class RHC_NISDefinitionCorruption : Reporter, IAddReports
    {
        //-------------------------------
        public override string ShortName
        {
            // This is read on every access, so the short name follows whichever product settings
            // are current at that moment.
            get { return NIS.CurrentProductSettings.Prod_ShortName; }
        }

        //-------------------------------
        public override CategoryType Category
        {
            get { return CategoryType.Agent; }
        }

        //-------------------------------
        private List<AddReport> AddReports = new List<AddReport>();

        //-------------------------------
        public override string Overview
        {
            get
            {
                // The overview has no text of its own beyond the localized key, which is formatted
                // with the product's long name.
                return LtString.Format( "RHC_DefinitionCorruption_Overview_LT",
                                        NIS.CurrentProductSettings.Prod_LongName );
            }
        }

        //-------------------------------
        public override string Problem
        {
            // The problem text is always empty. This report supplies no separate problem text.
            get { return "";}
        }

        //-------------------------------
        public override List<RptKb> RptKbList
        {
            get
            {
                // The KB entry is tied to this report through an ObjectName built from the report
                // and its short name. A fresh list is built on each read of the property.
                ObjectName OnName = new ObjectName( this, ShortName );
                return new List<RptKb>
                {
                    new RptKb( "RHC_DefinitionCorruption_KBTitle_LT", OnName, 0, "RHC_DefinitionCorruption_KBPurpose_LT", "https://support.example/kb/definition-update" )
                };
            }
        }

        //-------------------------------
        public RHC_NISDefinitionCorruption()
        {
            // These titles are formatted once, here, so they keep the product long name that was
            // current at construction. Overview, by contrast, formats again on every read. Status
            // All gets the generic title without a status suffix.
            RptTitleList.AddRange( new RptTitle[]
			{
				new RptTitle( Tables.SdRptTbl.StatusType.Ok, LtString.Format( "RHC_DefinitionCorruption_Title_Ok_LT", NIS.CurrentProductSettings.Prod_LongName ) ),
				new RptTitle( Tables.SdRptTbl.StatusType.Warning, LtString.Format( "RHC_DefinitionCorruption_Title_Warning_LT", NIS.CurrentProductSettings.Prod_LongName ) ),
				new RptTitle( Tables.SdRptTbl.StatusType.Error, LtString.Format( "RHC_DefinitionCorruption_Title_Error_LT", NIS.CurrentProductSettings.Prod_LongName ) ),
				new RptTitle( Tables.SdRptTbl.StatusType.All, LtString.Format( "RHC_DefinitionCorruption_Title_LT", NIS.CurrentProductSettings.Prod_LongName ) )
			} );
        }

        //-------------------------------
        public void Add( ScriptFileLoader scriptFileLoader, Script script, string scanGuid, string sourceFile )
        {
            // Each entry names a script embedded in Selsarex.dll. Adding or removing a definition
            // set means adding or removing a line here.
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISVirusDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISAntispamDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISBASHDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIPSDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIronRevocationDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISIronWhitelistDefs.xaml" ) );
            AddReports.Add( new AddReport( "Selsarex.dll", "Alvovio.Diag.Products.Scripts.DefinitionCorruption.RHC_NISSCDDefs.xaml" ) );

            // Each queued entry receives the same loader, script, scan GUID and source file, so
            // all of the scripts join that one script file.
            foreach( AddReport ar in AddReports )
            {
                ar.AddToScriptFile( scriptFileLoader, script, scanGuid, sourceFile );
            }
        }

        //-------------------------------
        public override Tables.SdCmdTbl.Status Run()
        {
            // Run performs no checks of its own. Any findings come from the inherited
            // additional-report step, and the returned status is Complete regardless.
            RunAdditionalReports();
            return Tables.SdCmdTbl.Status.Complete;
        }
    }
}
