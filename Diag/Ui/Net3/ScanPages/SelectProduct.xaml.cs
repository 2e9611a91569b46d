/*
 * Code-behind for the product tree. Pressing Space toggles the selected item's checkbox. Clicking
 * a checkbox first selects the tree row that holds it, so the keyboard and the mouse act on the
 * same item. SelectFirstItem selects the first row, but only once its container has been created.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    using System.Windows;
    using System.Windows.Input;

    using Alvovio.Diag.Ui.Net3.ScanPages;


    public partial class SelectProduct : UserControl
    {
        public SelectProduct()
        {
            this.InitializeComponent();
        }

        void OnTreeItemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                ICheckable item = ProductTree.SelectedItem as ICheckable;
                if (item != null)
                {
                    // Unchecked becomes checked. Both checked and partly checked become unchecked.
                    // The key is marked handled so the tree does no default Space handling.
                    item.IsChecked = item.IsChecked == false;
                    e.Handled = true;
                }
            }
        }

        internal void SelectFirstItem()
        {
            if (ProductTree.HasItems)
            {
                // The container can be null if the tree has not created it yet, and then nothing
                // is selected.
                TreeViewItem firstItem = ProductTree.ItemContainerGenerator.ContainerFromItem(ProductTree.Items[0]) as TreeViewItem;
                if (firstItem != null)
                {
                    firstItem.IsSelected = true;
                }
            }
        }

        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var item = FindTreeViewItem(sender as FrameworkElement);
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        private TreeViewItem FindTreeViewItem(FrameworkElement item)
        {
            while (item != null)
            {
                if (item is TreeViewItem)
                {
                    return item as TreeViewItem;
                }

                // Walks the logical parent first, then the templated parent, until it reaches a
                // TreeViewItem or runs out of parents.
                item = (item.Parent as FrameworkElement) ?? (item.TemplatedParent as FrameworkElement);
            }
            return null;
        }
    }
}
