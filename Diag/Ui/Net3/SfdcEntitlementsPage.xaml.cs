/*
 * Code-behind that creates the entitlements page's view model, attaches it to LayoutRoot as the
 * data context, and exposes it back through ViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sfdc;

namespace Alvovio.Diag.Ui.Net3 {
    public partial class SfdcEntitlementsPage : UserControl {

        public SfdcEntitlementsPage() {
            InitializeComponent();

            LayoutRoot.DataContext = new SfdcEntitlementsPageVM(this);
        }

        internal SfdcEntitlementsPageVM ViewModel {
            get { return LayoutRoot.DataContext as SfdcEntitlementsPageVM; }
        }
    }
}
