/*
 * Code-behind for a list dialog that forwards item clicks and column-header clicks to a view model
 * taken from its DataContext. A header click clears the sort marker on every localized column,
 * asks the view model to sort by the clicked column's text id, and shows the returned order on
 * that column.
 */
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Diag.Smr;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatInsight.xaml
    /// </summary>
    public partial class ThreatInsightDlg : Window
    {
        public ThreatInsightDlg()
        {
            InitializeComponent();
        }

        private ThreatInsightDlgVM ViewModel => DataContext as ThreatInsightDlgVM;

        /// <summary>
        /// The clicked element is passed on as it is, and the view model works out which item it
        /// stands for.
        /// </summary>
        private void Item_Click(object sender, System.Windows.Input.MouseButtonEventArgs e) => ViewModel.OnItemClicked(sender);

        private void Column_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.ListView list && (list.View is System.Windows.Controls.GridView) &&
                e.OriginalSource is System.Windows.Controls.GridViewColumnHeader columnHeader)
            {
                // A column that is not a GridViewColumnLT gives null. SortBy then receives a null
                // id and no column shows a marker.
                var col = (columnHeader).Column as GridViewColumnLT;
                foreach (var item in (list.View as System.Windows.Controls.GridView).Columns)
                {
                    if (item is GridViewColumnLT item1) item1.Sort = GridViewColumnLT.SortOrder.None;
                }

                var order = ViewModel.SortBy(col?.HeaderLTID);
                if (col != null) col.Sort = order;
            }
        }
    }
}
