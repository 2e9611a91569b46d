/*
 * Builds a tools menu from a static tree of menu controllers: one top-level item holding two fix
 * entries, each with a FixAction whose delegate constructs an autofix object and runs its DoFix.
 * The constructor reads the agent command-line option and hands every top-level controller, with
 * that flag, to the inherited AddItemToMenuList, which fills _menuItems.
 */
using System.Collections.Generic;
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Products
{
    class AgentToolsMenu : ToolsMenuBase
    {
        /// <summary>
        /// Built once per process and shared by every AgentToolsMenu instance; every node in this
        /// tree is created with agentOnly set to true.
        /// </summary>
        private static readonly List<CustomMenuItemController> S_MENU_ITEMS =
            new List<CustomMenuItemController>
            {
                new CustomMenuItemController("ToolMenuFixes_LT", true)
                {
                    SubMenuItems = new List<CustomMenuItemController>
                    {
                        new CustomMenuItemController("BFEToolMenu_LT", true)
                        {
                            // The fix delegate does nothing until invoked; each call constructs a
                            // new autofix object marked as created from the tools menu and returns
                            // the result of its DoFix.
                            DescriptionID = "AgentTool_BFE_ToolTip_LT",
                            FixAction = new FixAction
                            {
                                Activity = UiActivityType.AutomaticFix,
                                Category = Database.ProdScan.CategoryType.SimplifiedSelsarex,
                                IsRebootRequired = true,
                                fix = () => { return new RHC_BfeAutofix(bCreatedFromToolsMenu: true).DoFix(); }
                            }
                        },
                        new CustomMenuItemController("LicensingReset8504_421_LT", true)
                        {
                            DescriptionID = "AgentTool_LicensingReset_ToolTip_LT",
                            FixAction = new FixAction
                            {
                                Activity = UiActivityType.LicensingResetFix,
                                Category = Database.ProdScan.CategoryType.SimplifiedSelsarex,
                                IsRebootRequired = true,
                                fix = () => { return new Alvovio.Diag.Products.Report.RHC_CorruptedLicenseAutofix(createdFromToolsMenu: true){FixData = new Alvovio.Diag.Products.Report.RHC_CorruptedLicenseAutofixData()}.DoFix(); }
                            }
                        }
                    }                
                }                
            };

        public AgentToolsMenu()
        {
            // The list is created first because it is passed by reference to AddItemToMenuList on
            // each pass of the loop.
            this._menuItems = new List<Help.CustomMenuItem>();

            // This flag is passed along with each controller so AddItemToMenuList can weigh it
            // against the controller's AgentOnly setting.
            var IsAgent = Framework.App.Current.CmdLine.IsCmdLineOption(Help.CmdLineOption.agent);
            foreach (var controller in S_MENU_ITEMS)
                AddItemToMenuList(controller, IsAgent, ref this._menuItems);
        }
    }
}
