/*
 * Hosts the login page: the constructor builds the view model with the page as its view, keeps it
 * for the ViewModel property and binds it as the layout root's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3.SfdcWidgets;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SfdcLoginPage : UserControl
    {
        private SfdcLoginPageVM _ViewModel;

        internal SfdcLoginPageVM ViewModel { get { return _ViewModel;} }

        public SfdcLoginPage()
        {
            InitializeComponent();
            _ViewModel = new SfdcLoginPageVM(this);
            LayoutRoot.DataContext = _ViewModel;
        }
    }
}
