/*
 * Builds the create-case page, gives its LayoutRoot a new view model and exposes it through
 * ViewModel, which casts that DataContext back.
 */
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SfdcCreateCasePage : UserControl
    {
        public SfdcCreateCasePage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcCreateCasePageVM(this);
        }

		#region convenience props

		internal SfdcCreateCasePageVM ViewModel
		{
			get
			{
				return LayoutRoot.DataContext as SfdcCreateCasePageVM;
			}
		}

		#endregion
	}
}
