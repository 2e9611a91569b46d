/*
 * Input filters for the case number text box that keep it to digits, both for typed text and for
 * pasted text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using static Alvovio.Diag.Ui.WizardButton;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	public partial class CaseNumber : UserControl
	{
		public CaseNumber()
		{
			InitializeComponent();
		}

		private void TbCaseNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !IsValidCaseNumer(e.Text);
		}

		private void TbCaseNumber_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Space is blocked at the key level as well, separately from the digit check on text
			// input.
			e.Handled = e.Key == Key.Space ? true : false;
		}

		private void TbCaseNumber_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			// Example: " 1234567 " trims to 1234567 and replaces the whole box text; the paste is
			// then cancelled either way, so a paste with non-digits does nothing.
			var caseNum = (e.SourceDataObject.GetData(DataFormats.Text) as string).Trim();
			if (IsValidCaseNumer(caseNum))
			{				
				CaseNumTextBox.Text = caseNum;
			}

			e.CancelCommand();
		}

		private bool IsValidCaseNumer(string inputNumber)
		{
			return !string.IsNullOrEmpty(inputNumber) && Regex.IsMatch(inputNumber, "^[0-9]+$") ;
		}
	}
}
