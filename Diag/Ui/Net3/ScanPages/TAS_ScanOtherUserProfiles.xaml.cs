/*
 * Code-behind that creates its view model after InitializeComponent, makes it the DataContext and
 * forwards user-list selection changes to it.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{    
    /// <summary>
    /// Interaction logic for TAS_ScanOtherUserProfiles.xaml
    /// </summary>
    public partial class TAS_ScanOtherUserProfiles : UserControl
    {
        public TAS_ScanOtherUserProfiles()
        {
            InitializeComponent();
            ViewModel = new TAS_ScanOtherUserProfilesVM(this);
            this.DataContext = ViewModel;
        }

        internal TAS_ScanOtherUserProfilesVM ViewModel { get; private set;}

        private void Users_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers selection events raised before ViewModel is assigned.
            if (ViewModel != null)
            {
                ViewModel.OnSelectionChanged(e);
            }
        }
    };                                        
}
