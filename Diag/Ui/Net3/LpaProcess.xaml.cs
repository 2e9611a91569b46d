/*
 * Code-behind for the process list of the load-point analysis, with a view model made in the
 * constructor and sorting of columns on header clicks. LpaProcessItem carries one process row's
 * values as properties that the list view columns bind to.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Ui.Net3.Obsolete;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LpaProcess.xaml
    /// </summary>
    public partial class LpaProcess : UserControl
    {
        Obsolete.SortableListView _SortableListView = null;

        public LpaProcess()
        {
            InitializeComponent();
            DataContext = new LpaProcessVM(this);
        }

        /// <summary>
        /// Sort GridView when Columns are Clicked 
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // The sorter is made on the first header click and then reused for every later click.
            if(_SortableListView==null)
            {
                _SortableListView = new Obsolete.SortableListView(this,ListView, null);
            }
            _SortableListView.GridViewColumnHeaderClickedHandler(sender, e);
        }
    }

    /// <summary>
    /// Class to allow easy binding in ListView
    /// </summary>
    public class LpaProcessItem
    {
        public int ProcessId { get; set; }
        public string Process { get; set; }
        public string Rep { get; set; }
        public string Product { get; set; }
        public string Company { get; set; }
        public string Path { get; set; }

        public LpaProcessItem(int processId, string process, string rep, string product, string company, string path)
        {
            ProcessId = processId;
            Process = process;
            Rep = rep;
            Product = product;
            Company = company;
            Path = path;
        }
    }
}
