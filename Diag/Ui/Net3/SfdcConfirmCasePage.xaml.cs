/*
 * Builds the confirm-upload page and gives its LayoutRoot a new view model, which the ViewModel
 * property reads back by casting that DataContext.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3 
{
	public partial class SfdcConfirmUploadPage : UserControl
	{
        public SfdcConfirmUploadPage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcConfirmUploadPageVM(this);
        }
		#region convenience props

		internal SfdcConfirmUploadPageVM ViewModel
		{
			get
			{
				return LayoutRoot.DataContext as SfdcConfirmUploadPageVM;
			}
		}
		#endregion
	}
}
