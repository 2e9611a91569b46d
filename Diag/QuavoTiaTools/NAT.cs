namespace Alvovio.Diag.QuavoTiaTools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml.Serialization;
    using Alvovio.Diag.Framework;
    using static Alvovio.Diag.Framework.Language;
    using Alvovio.Diag.Framework.Xml;
    using Alvovio.Diag.Framework.Win;
    using Alvovio.Diag.QuavoTiaTools.Ctu;
    using Alvovio.Diag.Products.Events;
    using Alvovio.Diag.Reporting;
    using Alvovio.Diag.Ui;
    using Alvovio.Diag.Ui.Net3;
    using Alvovio.Help;
    using Globals = Alvovio.Help.Globals;
    using Alvovio.Help.Globals;
    using Alvovio.Diag.Tables;
    using System.Windows;
    using Alvovio.Help.UI;
    using ToolsMenu = Alvovio.Diag.Products.ToolsMenu;

    /// <summary>
    /// Plugin that adds the agent tools menus and pages and starts session authentication when run
    /// with the agent tools option.
    /// </summary>
    internal class NAT : INatPlugin
    {
        private AuthenticateSession _authSession;

        /// <summary>
        /// execute all the actions that the plugin want the system take
        /// </summary>
        /// <param name="source">the ObjectName of the current object</param>
        public void Init(ObjectName source)
        {
            // The product plug-in starts the add-in for its PC tune-up (LoadPCTuneUp): Load then
            // shows the tune-up page beside the agent tools.
            CtuHelper.SaveSdVar(this, "IsCtuShown", true);
            var toolsMenuNAT = new ToolsMenu();
            // The menu must be added before merging, since the merge searches the tools menu
            // items.
            AppUi.Current.ToolsMenuItems.Add(toolsMenuNAT);
            // first we need to find the NAT Tools, DE and CTU menu from the menuItems
            MergeMenuItems(@"Selsarex", @"ToolMenuDownloads_LT", toolsMenuNAT.DowloadMenuItems);
            // Created here so Load can start authentication; Load before Init would meet a null
            // session.
            _authSession = new AuthenticateSession();
        }

        public void AgentToolsMenuAdd(ICustomMenuItems productMenuItems)
        {
            // then we merge the new comerer products' menu items
            MergeProductMenuItems(productMenuItems, AgentToolsMenu.getInstance.MenuItems);

        }

        /// <summary>
        /// execute all the actions that the plugin want the system take
        /// </summary>
        /// <param name="source">the ObjectName of the current object</param>
        public void Load(ObjectName source)
        {
            if (AppUi3.Current != null)
            {
                // Pages, authentication and the cleanup check are set up only when the agent tools
                // command-line option is given.
                if (App.Current.CmdLine.IsCmdLineOption((CmdLineOption)AppCmdLineOption.AgentTools))
                {
                    UiProperties.Current.InvokeUiThread(
                    new SdAction(() =>
                    {
                        // NAT Tools Navigation bar
                        AppUi3.Current.AddPage(new AgentToolsVM());

                        // Automated CTU Tool Navigation bar
                        using (var sdb = Globals.UserSdb.Current.OpenDb())
                        {
                            try
                            {
                                // A missing or unreadable variable falls into the catch below, so
                                // the tune-up page stays hidden.
                                bool canSeeCTU = SdVar.Get<bool>(sdb, "IsCtuShown", SdVarTbl.VarType.Ssvt_User);
                                if (canSeeCTU)
                                {
                                    AppUi3.Current.AddPage(new ComputerTuneUpVM());
                                }
                            }
                            catch
                            {
                                // do nothing
                            }
                        }

                        // Authentication starts after the pages are added, on the UI thread.
                        _authSession.StartSessionAuthentication();
                        // Check if there is any pending reboot -> 
                        // validate Selsarex cleanup if NAT triggered the reboot
                        if (AppUi3.Current.RebootState == AppUi.RebootType.SelsarexCleanup)
                        {
                            SelsarexCleanupValidator.BeginValidate();
                        }
                    }), false);

                }
            }
        }

        /// <summary>
        /// execute all the actions that the plugin want the system take
        /// </summary>
        /// <param name="source">the ObjectName of the current object</param>
        public void Reload(ObjectName source)
        { }

        private static void MergeMenuItems(string targetProduct, string targetMenuId, ICollection<CustomMenuItem> menuItems)
        {
            CustomMenuItem targetMenuItem = null;
            ICustomMenuItems targetedProduct = null;

            // find the target menu item from the tools menu
            IEnumerator<ICustomMenuItems> menuItemsEnum = AppUi3.Current.ToolsMenuItems.GetEnumerator();
            // The search stops at the first matching item, so only the first product and menu with
            // these ids is used.
            while (targetMenuItem == null && menuItemsEnum.MoveNext())
            {
                if (menuItemsEnum.Current.Product.Equals(targetProduct, StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (CustomMenuItem customMenuItem in menuItemsEnum.Current.MenuItems)
                    {
                        if (customMenuItem != null && !string.IsNullOrEmpty(customMenuItem.LTID) &&
                            customMenuItem.LTID.Equals(targetMenuId, StringComparison.InvariantCultureIgnoreCase))
                        {
                            targetedProduct = menuItemsEnum.Current;
                            targetMenuItem = customMenuItem;
                            break;
                        }
                    }
                }
            }

            // With no match the menu items are dropped and nothing is added.
            if (targetMenuItem != null)
            {
                // if there is nothing on the menu, we clean it
                if (targetMenuItem.SubMenuItems == null)
                {
                    // An empty target with nothing to add is removed from its product so no empty
                    // menu shows.
                    if (menuItems.Count > 0)
                    {
                        targetMenuItem.SubMenuItems = new List<CustomMenuItem>();
                    }
                    else
                    {
                        targetedProduct.MenuItems.Remove(targetMenuItem);
                    }
                }

                // After removal SubMenuItems is still null, so this loop runs only because
                // menuItems is then empty.
                foreach (CustomMenuItem customMenuItem in menuItems)
                {
                    targetMenuItem.SubMenuItems.Add(customMenuItem);
                }
            }
        }

        /// <summary>
        /// Only items with sub-items are merged; items with none are skipped rather than added.
        /// </summary>
        private static void MergeProductMenuItems(ICustomMenuItems productMenuItems, ICollection<CustomMenuItem> targetedMenuItems)
        {
            foreach (var customMenuItem in productMenuItems.MenuItems)
            {
                if (customMenuItem.SubMenuItems != null && customMenuItem.SubMenuItems.Count > 0)
                {
                    bool shouldReplace = false;

                    foreach(var targetMenu in targetedMenuItems)
                    {
                        // Ids are compared case-sensitively here, unlike the case-insensitive
                        // match in MergeMenuItems.
                        if(customMenuItem.LTID.Equals(targetMenu.LTID))
                        {
                            // Sub-items are appended, so merging the same product twice repeats
                            // them.
                            targetMenu.SubMenuItems.AddRange(customMenuItem.SubMenuItems);
                            shouldReplace = true;
                            break;
                        }
                    }

                    if (!shouldReplace)
                    {
                        targetedMenuItems.Add(customMenuItem);
                    }
                }
            }
        }

    }
}
