/*
 * Pluggable advanced-scan option panels: each exposes a Control, key and title id, visibility,
 * Apply, a reaction to category selection and a settable ScanDialog. The second interface adds
 * ConfirmNavigateFrom, whose button type may be null.
 */
using Alvovio.Diag.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alvovio.Diag.Ui;

namespace Alvovio.Help
{
	public interface IAdvancedScanOptionsUi : INotifyPropertyChanged
	{
		object Control { get; }
		string Key { get; }
		string TitleLTID { get; }
		bool IsVisible { get; }
		void Apply();
		void OnCategorySelectionChanged(System.Collections.Generic.IEnumerable<Alvovio.Diag.Database.ProdScan.CategoryType> categories);
		IScanPageUi ScanDialog { get; set; }
	}

	public interface IAdvancedScanOptionsUi2 : IAdvancedScanOptionsUi, INotifyPropertyChanged
	{
		bool ConfirmNavigateFrom(WizardButton.Type? buttonType);
	}
}
