/*
 * Dialog window for the SMR filters. Its filter button closes it with a true DialogResult, so
 * ShowDialog returns true to the caller.
 */
using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SMRUiFilter : Window
    {
        public SMRUiFilter()
        {
            InitializeComponent();
			// ShowActivated is set through a helper only where the property exists. Setting it to
			// false means the window does not take activation when first shown.
			if (this.HasProperty("ShowActivated"))
			{
				Net35PlusFunctions.SetShowActivated(this, false);
			}
		}

        private void FilterClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
