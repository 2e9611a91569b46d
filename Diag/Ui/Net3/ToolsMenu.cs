/*
 * Builds the Tools menu from three fixed items followed by custom items from product blocks,
 * placing each block after the products it lists in ShowAfterProducts. The combined list is
 * composed on first access and cached in a static field, so it is never rebuilt. Visibility of the
 * fixed items and of brand-specific custom items is bound to
 * UiProperties.Current.UiProductDisplayMode, so the menu follows display-mode changes without
 * being rebuilt. Null entries in the list act as separators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Alvovio.Diag.Framework;
using SR = Alvovio.Diag.Ui.Properties.Resources;
using Alvovio.Help.UI;
using Alvovio.Diag;

namespace Alvovio.Diag.Ui.Net3
{
    class ToolsMenu : SdMenuItem
    {
        /// <summary>
        /// GetItems is read for the base constructor, so the custom list is composed before these
        /// bindings attach. The support collector shows only when the display mode equals SymSup
        /// exactly.
        /// </summary>
        public ToolsMenu() :
            base("Tools_LT", GetItems)
        {
            // bind visibility of ss support items
            BindingOperations.SetBinding(_ForSupport, IsVisibleProperty, new Binding("UiProductDisplayMode")
            {
                Source = UiProperties.Current,
                Mode = BindingMode.OneWay,
                Converter = new EqualityConverter(),
                ConverterParameter = Alvovio.Help.ProductBrand.SymSup
            });

            // Unlike the support item, the two test items use a flag check, so they show whenever
            // the mode includes SymFA.
            BindingOperations.SetBinding(_VerisignCertTest, IsVisibleProperty, new Binding("UiProductDisplayMode")
            {
                Source = UiProperties.Current,
                Mode = BindingMode.OneWay,
                Converter = new HasFlagsConverter(null),
                ConverterParameter = Alvovio.Help.ProductBrand.SymFA
            });

            BindingOperations.SetBinding(_WssServerConnectionTest, IsVisibleProperty, new Binding("UiProductDisplayMode")
            {
                Source = UiProperties.Current,
                Mode = BindingMode.OneWay,
                Converter = new HasFlagsConverter(null),
                ConverterParameter = Alvovio.Help.ProductBrand.SymFA
            });
        }

        /// <summary>
        /// The first read composes the list, and every ToolsMenu shares the same SdMenuItem
        /// instances.
        /// </summary>
        private static List<SdMenuItem> GetItems
        {
            get
            {
                if (m_final_items == null)
                    AddCustomMenuOptions();
                return m_final_items;
            }
        }

        /// <summary>
        /// Recurses through SubMenuItems, so an item with children becomes a submenu. Every leaf at
        /// any depth runs the same block action.
        /// </summary>
        private static SdMenuItem CreateMenuItem(Alvovio.Help.CustomMenuItem item, Action<string> action)
        {
            List<SdMenuItem> sub_items = null;
            SdMenuItem created_item = null;
            if (item.SubMenuItems != null && item.SubMenuItems.Count > 0)
            {
                sub_items = new List<SdMenuItem>();
                foreach (Alvovio.Help.CustomMenuItem sub_item in item.SubMenuItems)
                {
                    sub_items.Add(CreateMenuItem(sub_item, action));
                }
                created_item = new SdMenuItem(item.LTID, sub_items)
                {
                    VisibleForReportFileStatuses = item.Mode
                };
            }
            else
            {
                created_item = new SdMenuItem(item.LTID, action)
                {
                    VisibleForReportFileStatuses = item.Mode
                };
            }
            // For a specific brand, visibility needs both the brand flag in the display mode and
            // the source item's IsVisible, combined by MultiBoolAndConverter, and enabled state
            // follows the source item. Items for ALL get neither binding.
            if (item.Brand != Alvovio.Help.ProductBrand.ALL)
            {
                MultiBinding mb = new MultiBinding();
                mb.Converter = new MultiBoolAndConverter();
                mb.Bindings.Add(new Binding("UiProductDisplayMode")
                {
                    Source = UiProperties.Current,
                    Mode = BindingMode.OneWay,
                    Converter = new HasFlagsConverter(null),
                    ConverterParameter = item.Brand
                });
                mb.Bindings.Add(new Binding("IsVisible")
                {
                    Source = item,
                    Mode = BindingMode.OneWay
                });
                BindingOperations.SetBinding(created_item, IsVisibleProperty, mb);
                BindingOperations.SetBinding(created_item, IsEnabledProperty, new Binding("IsEnabled")
                {
                    Source = item,
                    Mode = BindingMode.OneWay
                });
            }
            return created_item;
        }

        private static void AddCustomMenuOptions()
        {
            // Blocks are ordered first, then each non-empty block appends its items after the
            // three fixed ones.
            List<Alvovio.Help.ICustomMenuItems> custom_blocks = SortCustomBlocks(AppUi.Current.ToolsMenuItems);
            m_final_items = new List<SdMenuItem>(m_items);
            foreach (Alvovio.Help.ICustomMenuItems block in custom_blocks)
            {
                if (block.MenuItems != null && block.MenuItems.Count > 0)
                {
                    // A block marked SeparateFromOtherProducts gets a separator before its items.
                    if (block.SeparateFromOtherProducts)
                        m_final_items.Add(null);       // null menuitems are separators
                    foreach (Alvovio.Help.CustomMenuItem item in block.MenuItems)
                    {
                        if (item == null)
                        {
                            m_final_items.Add(null);   // null menuitems are separators
                            continue;
                        }
                        SdMenuItem menu_item = CreateMenuItem(item, block.RunAction);
                        m_final_items.Add(menu_item);
                    }
                }
            }
        }

        private static List<Alvovio.Help.ICustomMenuItems> SortCustomBlocks(List<Alvovio.Help.ICustomMenuItems> source)
        {
            List<Alvovio.Help.ICustomMenuItems> sorted = new List<Alvovio.Help.ICustomMenuItems>();
            List<Alvovio.Help.ICustomMenuItems> delayed = new List<Alvovio.Help.ICustomMenuItems>();
            List<Alvovio.Help.ICustomMenuItems> separated = new List<Alvovio.Help.ICustomMenuItems>();
            // Products not yet placed; a block is ready once none of its ShowAfterProducts remain
            // here.
            Set<string> rem_products = new Set<string>();

            //sort the list in alphabetical order
            source.Sort(delegate(Alvovio.Help.ICustomMenuItems a, Alvovio.Help.ICustomMenuItems b)
                {
                    // Sorts in place, so the list from AppUi.Current.ToolsMenuItems is itself
                    // reordered.
                    return a.Product.CompareTo(b.Product);
                });

            //put the list of all the products in rem_products
            foreach (Alvovio.Help.ICustomMenuItems block in source)
            {
                rem_products.Add(block.Product);
            }

            //create a list of sorted plugins to show first and a list of delayed plugins
            foreach (Alvovio.Help.ICustomMenuItems block in source)
            {
                // Separated blocks wait until all delayed blocks are placed, but their products
                // still count as remaining. A normal block that lists a separated product in
                // ShowAfterProducts therefore makes the delayed pass throw. Example: blocks A, B
                // and C, where B shows after C. A is placed, B is delayed because C remains, C is
                // placed, and AddBlocks then places B, giving A, C, B.
                if (block.SeparateFromOtherProducts)
                {
                    separated.Add(block);
                    continue;
                }
                if (ReadyToShow(block, rem_products))
                {
                    sorted.Add(block);
                    rem_products.Remove(block.Product);
                }
                else
                    delayed.Add(block);
            }

            //add the delayed plugins in their proper position
            AddBlocks(sorted, delayed, rem_products);

            //add separated plugins
            AddBlocks(sorted, separated, rem_products);

            return sorted;
        }

        /// <summary>
        /// adds delayed blocks to the sorted list
        /// </summary>
        /// <param name="dest">destination list which have all the sorted blocks</param>
        /// <param name="source">blocks that need to be put in a proper position</param>
        /// <param name="remaining_products">list of products that are yet to be added in</param>
        private static void AddBlocks(List<Alvovio.Help.ICustomMenuItems> dest, List<Alvovio.Help.ICustomMenuItems> source, Set<string> remaining_products)
        {
            // Repeats passes until one places nothing, so chains resolve in any order. Blocks
            // still left after that point are waiting on each other, for example two blocks that
            // name each other.
            bool progress;
            do
            {
                progress = false;
                for (int i = 0; i < source.Count; i++)
                {
                    Alvovio.Help.ICustomMenuItems block = source[i];
                    if (ReadyToShow(block, remaining_products))
                    {
                        dest.Add(block);
                        remaining_products.Remove(block.Product);

                        progress = true;
                        source.RemoveAt(i);
                        // Steps back after RemoveAt so the block that moved into slot i is not
                        // skipped.
                        i--;
                    }
                }
                //if there was progress last pass, then we run it again with the block so that an entire chain can be made
            } while (progress);

            if (source.Count != 0)
            {
                // Names only the first unplaced block, though more may be involved.
                throw new InvalidOperationException("Circular reference in custom menus involving " + source[0].Product);
            }
        }

        /// <summary>
        /// Checks if all the ShowAfter products in a block have been added to the final list.
        /// </summary>
        private static bool ReadyToShow(Alvovio.Help.ICustomMenuItems block, Set<string> remaining_products)
        {
            if (block.ShowAfterProducts == null)
                return true;
            // A listed product that has no block is never in the remaining set, so it does not
            // hold the block back.
            return !block.ShowAfterProducts.TrueForAny(p => remaining_products.Contains(p));
        }

        /// <summary>
        /// The fixed items are static, so they are created once and shared. Each is limited to the
        /// report-file status None.
        /// </summary>
        private static SdMenuItem _ForSupport = new SdMenuItem("CollectForSupport_LT", () => AppUi3.Current.QueueOverlay(new ScanOverlayVM(ScanOverlayVM.Mode.DataCollection, false), false))
        {
            VisibleForReportFileStatuses = Alvovio.Help.OpenReportFileStatus.None
        };

        /// <summary>
        /// Each click creates a new action object and passes a null argument.
        /// </summary>
        private static SdMenuItem _VerisignCertTest = new SdMenuItem("VerisignCertTest_LT", ()=>(new VipAction()).Clicked(null))
        {
            VisibleForReportFileStatuses = Alvovio.Help.OpenReportFileStatus.None
        };

        private static SdMenuItem _WssServerConnectionTest = new SdMenuItem("WssServerConnectionTest_LT", () => (new WssServerAction()).Clicked(null))
        {
            VisibleForReportFileStatuses = Alvovio.Help.OpenReportFileStatus.None
        };

        /// <summary>
        /// Fixed order: certificate test, support collection, then server connection test; custom
        /// items follow.
        /// </summary>
        private static List<SdMenuItem> m_items = new List<SdMenuItem> { _VerisignCertTest, _ForSupport, _WssServerConnectionTest };
        private static List<SdMenuItem> m_final_items = null;
    }
}
