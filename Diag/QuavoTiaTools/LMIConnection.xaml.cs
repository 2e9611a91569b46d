namespace Alvovio.Diag.QuavoTiaTools
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using Alvovio.Diag.Products;
    using Alvovio.Diag.Framework;
    using Alvovio.Diag.Reporting;
    using Alvovio.Diag.Ui.Net3;

    /// <summary>
    /// Interaction logic for LMIConnection.xaml
    /// </summary>
    public partial class LMIConnection : Window
    {
        /// <summary>
        /// the view model of this view
        /// </summary>
        private LMIConnectionVM ViewModel
        {
            get
            {
                return DataContext as LMIConnectionVM;
            }
        }

        /// <summary>
        /// Initializes a new instance of the LMIConnection class
        /// </summary>
        public LMIConnection()
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Indicates the entered PIN code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLMIPinCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text, so only text that keeps the PIN
            // valid reaches the box.
            e.Handled = !isValidPinInput(e.Text);
        }


        /// <summary>
        /// Blocks the space key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLMIPinCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space does not raise PreviewTextInput, so it has to be blocked here as a key.
            e.Handled = e.Key == Key.Space;
        }

        /// <summary>
        /// Indicates the input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLMIPinCode_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Null when the clipboard holds no text; the validity check then cancels the paste.
            String pastedText = e.SourceDataObject.GetData(DataFormats.Text) as String;

            if (!isValidPinInput(pastedText))
            {
                // Cancels the whole paste rather than trimming it, so an over-long or non-digit
                // paste inserts nothing.
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Indicates the input is Valid (digits only, total PIN length at most 6) or not
        /// </summary>
        /// <param name="inPin"></param>
        /// <returns></returns>
        private bool isValidPinInput(string inPin)
        {
            // The limit adds the new text to the current PinCode, so with 4 digits entered a
            // 3-digit paste is refused. Text replacing a selection is still counted against the
            // full current length.
            return !String.IsNullOrEmpty(inPin) && Regex.IsMatch(inPin, "^[0-9]+$") && (inPin.Length + ViewModel.PinCode.Length <= 6);
        }
    }
}
