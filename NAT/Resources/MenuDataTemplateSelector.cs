/*
 * Picks a WPF data template for menu and tree items. An item with at least one sub-item gets a
 * list template, and any other item gets a leaf template. Each of the two item types has its own
 * pair of template keys. Templates are looked up by key from the container's resources, so the
 * element tree or the application must define all four keys.
 */
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Products;
using System.Windows;
using System.Windows.Controls;

namespace NAT.Resources
{
    public class MenuDataTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            // The check compares exact types, so subclasses of either item type are not matched
            // and fall through to the base selector. The container must be a FrameworkElement for
            // resource lookup to work.
            if (element != null && item != null && item.GetType() == typeof(SelsarexCustomMenuItem))
            {
                SelsarexCustomMenuItem menuItem = item as SelsarexCustomMenuItem;

                // A null collection and an empty one both count as a leaf, so Count 0 picks
                // "MenuItem".
                if (menuItem.SubMenuItems != null && menuItem.SubMenuItems.Count > 0)
                {
                    // FindResource searches upward from the element to the application resources
                    // and throws if the key is absent; a resource that is not a DataTemplate gives
                    // null.
                    return element.FindResource("MenuList") as DataTemplate;
                }
                else
                {
                    return element.FindResource("MenuItem") as DataTemplate;
                }
            }
            else if (element != null && item != null && item.GetType() == typeof(CtuTreeViewItem))
            {
                CtuTreeViewItem ctuTreeViewItem = item as CtuTreeViewItem;

                if (ctuTreeViewItem.SubMenuItems != null && ctuTreeViewItem.SubMenuItems.Count > 0)
                {
                    return element.FindResource("CtuMenuList") as DataTemplate;
                }
                else
                {
                    return element.FindResource("CtuMenuItem") as DataTemplate;
                }
            }

            // This is reached for null items, unmatched types, or containers that are not
            // FrameworkElements.
            return base.SelectTemplate(item, container);
        }
    }
}
