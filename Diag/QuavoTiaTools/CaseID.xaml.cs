/*
 * Dialog for typing a case id that accepts digits only, and keeps the view model's IsValidCaseId
 * flag in step with the input. Typed text and pasted text are both run through the same
 * digits-only check, and the Space key is stopped before it produces text. Focus goes to the text
 * box when the window loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using System;

namespace Alvovio.Diag.QuavoTiaTools
{
    public partial class CaseID : Window
    {
        public CaseID()
        {
            this.InitializeComponent();

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        private CaseIdVM ViewModel
        {
            get { return this.DataContext as CaseIdVM; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            caseIdTextBox.Focus();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the load, paste, key and text handlers when the window unloads.
            this.Loaded -= new RoutedEventHandler(Window_Loaded);
            this.Unloaded -= new RoutedEventHandler(Window_Unloaded);
            DataObject.RemovePastingHandler(caseIdTextBox, this.CaseIdTextBox_Pasting);
            caseIdTextBox.PreviewKeyDown -= CaseIdTextBox_PreviewKeyDown;
            caseIdTextBox.PreviewTextInput -= CaseIdTextBox_PreviewTextInput;
        }

        private void CaseIdTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Surrounding whitespace is trimmed, so a pasted " 12345 " becomes "12345".
            string inputValue = (e.SourceDataObject.GetData(DataFormats.Text) as string).Trim();

            if (IsValidCaseNumer(inputValue))
            {
                // A valid paste replaces the whole box content instead of being inserted at the
                // caret.
                this.caseIdTextBox.Text = inputValue;
                ViewModel.IsValidCaseId = true;
            }

            // The default paste is cancelled in every case, so raw clipboard text is never
            // inserted and an invalid paste changes nothing.
            e.CancelCommand();
        }

        private void CaseIdTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Stops Space at the key stage, so no space reaches the box.
            e.Handled = (e.Key == Key.Space);
        }

        private void CaseIdTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that is not all digits.
            e.Handled = !IsValidCaseNumer(e.Text);
            // Validity is computed from the view model's CaseId while this preview runs, before
            // the new character is applied.
            ViewModel.IsValidCaseId = IsValidCaseNumer(ViewModel.CaseId);
        }

        private bool IsValidCaseNumer(string inputNumber)
        {
            if (string.IsNullOrEmpty(inputNumber))
            {
                return false;
            }

            // One or more ASCII digits: "007" passes, "-1" and "1 2" fail.
            return Regex.IsMatch(inputNumber, @"^[0-9]+$");
        }
    }
}
