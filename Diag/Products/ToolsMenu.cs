/*
 * Builds the Selsarex tools menu and runs the fix action behind a chosen entry. The ToolsMenu
 * constructor passes each entry of a static controller list to AddItemToMenuList, which recurses
 * into submenus. It drops agent-only entries while the agent GUI is not running, and, once
 * SetInvalidMenuItems has been called, entries whose FixActionBase is disabled. RunAction finds an
 * entry by LTID at the top level or one submenu level down, calls the action's DoFix, then sends a
 * UI telemetry ping. The leave-out flag is static, so it affects every menu built after it is set.
 */
using System;
using System.Collections.Generic;
using Alvovio.Help;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;
using System.Diagnostics;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products.Report;

namespace Alvovio.Diag.Products
{
    public abstract class ToolsMenuBase : CustomMenuItems
    {
        protected List<CustomMenuItem> _menuItems;

        /// <summary>
        /// The add-in's menus build the same list under this name.
        /// </summary>
        protected ref List<CustomMenuItem> m_lstMenuItems { get { return ref _menuItems; } }

        /// <summary>
        /// Set by SetInvalidMenuItems: entries whose action is disabled are invalid and are left out.
        /// </summary>
        static bool s_LeaveOutInvalidItems;

        /// <summary>
        /// The flag stays set for the rest of the process. It applies only to lists built
        /// afterwards, not to items already added.
        /// </summary>
        protected void SetInvalidMenuItems()
        {
            s_LeaveOutInvalidItems = true;
        }

        /// <summary>
        /// The entries under this menu's downloads item; empty when it has none.
        /// </summary>
        public List<CustomMenuItem> DowloadMenuItems
        {
            get
            {
                // The predicate skips null entries. A missing downloads entry, or one without
                // sub-items, yields a new empty list, so adding to that list changes nothing in
                // the menu.
                var downloads = _menuItems.Find(item => item != null && item.LTID == "ToolMenuDownloads_LT");
                return (downloads != null && downloads.SubMenuItems != null) ? downloads.SubMenuItems : new List<CustomMenuItem>();
            }
        }

        public override string Product
        {
            get
            {
                return "Selsarex";
            }
        }

        public override List<CustomMenuItem> MenuItems
        {
            get
            {
                return _menuItems;
            }
        }

        /// <summary>
        /// Searches top-level items and their direct sub-items only. Nothing happens when no entry
        /// matches or when the match has no FixAction.
        /// </summary>
        public override void RunAction(string id)
        {
            SelsarexCustomMenuItem menuItem = null;

            foreach (var item in _menuItems)
            {
                if (item != null)
                {
                    if (item.LTID.Equals(id))
                    {
                        // A matching item that is not a SelsarexCustomMenuItem leaves menuItem
                        // null, so the search keeps going.
                        menuItem = item as SelsarexCustomMenuItem;
                        break;
                    }
                    else if (item.SubMenuItems != null)
                    {
                        foreach (var subItem in item.SubMenuItems)
                        {
                            if (subItem != null && subItem.LTID.Equals(id))
                            {
                                menuItem = subItem as SelsarexCustomMenuItem;
                                break;
                            }
                        }
                    }
                }

                if (menuItem != null)
                {
                    break;
                }
            }

            if (menuItem != null && menuItem.FixAction != null)
            {
                ExecuteFixAction(menuItem.FixAction, menuItem.LTID);
            }
        }

        /// <summary>
        /// The ping goes out only after DoFix returns, so an exception from DoFix skips it. The
        /// activity is sent as its enum name.
        /// </summary>
        protected static void ExecuteFixAction(IFixAction action, String LTID)
        {
            action.DoFix(LTID);
            SelsarexTelemetry.SendUiPing(action.Activity.ToString());
        }

        /// <summary>
        /// Keeps an entry when it is not agent-only or when the agent is running, so AgentOnly true
        /// with IsAgentRunning false drops it. An empty ID adds a null placeholder, which RunAction
        /// and DowloadMenuItems skip. Sub-items pass through the same filter into a new list. An
        /// empty controller sub-list leaves the new item's SubMenuItems unassigned.
        /// </summary>
        protected static void AddItemToMenuList(CustomMenuItemController cmic, bool IsAgentRunning, ref List<CustomMenuItem> lMenu)
        {
            if ((IsAgentRunning == cmic.AgentOnly || !cmic.AgentOnly) &&
                !(s_LeaveOutInvalidItems && cmic.FixAction is FixActionBase && !((FixActionBase)cmic.FixAction).IsEnabled))
            {
                if (string.IsNullOrEmpty(cmic.ID))
                {
                    lMenu.Add(null);
                }
                else
                {
                    var item = new SelsarexCustomMenuItem(cmic.ID)
                    {
                        DescriptionID = cmic.DescriptionID,
                        FixAction = cmic.FixAction
                    };

                    if (cmic.SubMenuItems != null && cmic.SubMenuItems.Count > 0)
                    {
                        List<CustomMenuItem> liCmi = new List<CustomMenuItem>();
                        foreach (var subItem in cmic.SubMenuItems)
                        {
                            AddItemToMenuList(subItem, IsAgentRunning, ref liCmi);
                        }
                        item.SubMenuItems = liCmi;
                    }

                    lMenu.Add(item);
                }
            }
        }
    }

    public class ToolsMenu : ToolsMenuBase
    {
        /// <summary>
        /// IsAgentRunning comes from the ProcessRunningGUI command-line option and is read once, so
        /// the menu reflects the state at construction time.
        /// </summary>
        public ToolsMenu()
        {
            _menuItems = new List<CustomMenuItem>();
            bool IsAgentRunning = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.ProcessRunningGUI);

            foreach (var cmic in S_MENU_ITEMS)
            {
                ToolsMenuBase.AddItemToMenuList(cmic, IsAgentRunning, ref _menuItems);
            }
        }

        public override string Product
        {
            get
            {
                return "Selsarex";
            }
        }

        /// <summary>
        /// Built once per process. The downloads entry starts with an empty sub-item list, which
        /// AddItemToMenuList skips, so that entry's SubMenuItems stays unassigned.
        /// </summary>
        static readonly List<CustomMenuItemController> S_MENU_ITEMS = new List<CustomMenuItemController>()
        {
            new CustomMenuItemController(string.Empty, true),
            new CustomMenuItemController("ToolMenuDownloads_LT", true){ SubMenuItems = new List<CustomMenuItemController>()}
        };
    }
}
