/*
 * Hosts the no-entitlements page: after loading its XAML it puts a new SfdcNoEntitlementsPageVM on
 * LayoutRoot's DataContext, and ViewModel reads it back, giving null if another type replaces it.
 */
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3.SfdcWidgets;
using static Alvovio.Diag.Ui.ViewModel;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for SfdcNoEntitlementsPage.xaml
    /// </summary>
    public partial class SfdcNoEntitlementsPage : UserControl
    {
        public SfdcNoEntitlementsPage()
        {
            InitializeComponent();

            this.LayoutRoot.DataContext = new SfdcNoEntitlementsPageVM(this);
        }

        internal SfdcNoEntitlementsPageVM ViewModel => this.LayoutRoot.DataContext as SfdcNoEntitlementsPageVM;
    }
}
