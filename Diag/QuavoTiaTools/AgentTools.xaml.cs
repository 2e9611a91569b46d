/*
 * Hosts a menu tree in which only one entry stays expanded at a time, and a list of work entries
 * that scrolls to each new entry as it is added. Expanding an entry collapses the one opened
 * before it and passes that entry's description id to the view model's SetToolTip. The control
 * subscribes to the view model's ListWorkPerformed collection on load and unsubscribes on unload,
 * so DataContext must already hold an AgentToolsVM when Loaded fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Help;
using Alvovio.Help.Globals;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Alvovio.Diag.QuavoTiaTools
{
    public partial class AgentTools : UserControl
    {
        /// <summary>
        /// The entry that was expanded last; it is null until the first expansion and decides
        /// whether OnLoaded opens the first menu entry.
        /// </summary>
        private TreeViewItem _SelectedTreeViewItem;

        public AgentTools()
        {
            this.InitializeComponent();
            // Expanded is a routed event, so registering it on the tree catches expansions of
            // nested items as well as top-level ones.
            this.MenuTreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeView_ItemExpanded));
            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.ListWorkPerformed.CollectionChanged += CollectionChangedMethod;

            // Only on a first load with nothing expanded does the first menu entry open; a reload
            // keeps the user's last choice.
            if (this._SelectedTreeViewItem == null)
            {
                (this.MenuTreeView.Items[0] as CustomMenuItem).IsExpanded = true;
            }
        }

        protected void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.ListWorkPerformed.CollectionChanged -= CollectionChangedMethod;
        }

        private AgentToolsVM ViewModel
        {
            // Yields null when DataContext is not an AgentToolsVM.
            get { return this.DataContext as AgentToolsVM; }
        }

        public void TreeView_ItemExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)e.OriginalSource;

            // Collapses the previous entry so the menu behaves as an accordion; UpdateLayout
            // applies the collapse before the new entry is recorded.
            if ((this._SelectedTreeViewItem != null) && (this._SelectedTreeViewItem != item))
            {
                this._SelectedTreeViewItem.IsExpanded = false;
                this._SelectedTreeViewItem.UpdateLayout();
            }

            this._SelectedTreeViewItem = item;
            if ((this._SelectedTreeViewItem != null) && (this._SelectedTreeViewItem.Header != null))
            {
                // Shows the help text for the entry just opened; its header must be a
                // SelsarexCustomMenuItem or the cast yields null.
                this.ViewModel.SetToolTip((this._SelectedTreeViewItem.Header as SelsarexCustomMenuItem).DescriptionID);
            }
        }

        private void CollectionChangedMethod(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions scroll the list; removals, resets and moves leave the position as it
            // is.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                //Scroll the View
                int lastindex = this.ViewModel.ListWorkPerformed.Count - 1;
                // The container may not be generated yet right after the add, so it is looked up
                // again inside the delegate.
                ContentPresenter cp = WorkPerformedItemsControl.ItemContainerGenerator.ContainerFromIndex(lastindex) as ContentPresenter;
                
                // A hidden scroll viewer is left alone.
                if (this.WorkPerformedScrollViewer.IsVisible)
                {
                    SdFactory.Return<IUiProperties>().InvokeUiThread((SdAction)delegate
                    {
                        ContentPresenter target = cp ?? WorkPerformedItemsControl.ItemContainerGenerator.ContainerFromIndex(lastindex) as ContentPresenter;
                        if (target == null)
                        {
                            return;
                        }

                        // The point is relative to the scroll viewer, so adding the current offset
                        // gives the entry's top in scroll content coordinates.
                        Point p = target.TranslatePoint(new Point(0, 0), this.WorkPerformedScrollViewer);

                        // Places the new entry at the top of the viewport, e.g. offset 200 with
                        // the entry 350 below the viewer's top scrolls to 550.
                        this.WorkPerformedScrollViewer.ScrollToVerticalOffset(this.WorkPerformedScrollViewer.VerticalOffset + p.Y);
                    }, false);
                }
            }
        }
    }
}
