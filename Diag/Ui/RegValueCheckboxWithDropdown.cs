/*
 * Combines a check box with a drop-down or numeric selector over one registry value: unchecked
 * clears the value to null, checked stores the selected index as a uint. The index lives in a
 * private field, so a choice made while unchecked is kept and written once the box is checked.
 * When the value changes, OnValueChanged reads the index back, clamped to the list range when
 * DisplayValues is set, and notifies IsCheckedAndEnabled and SelectedIndex so bound controls
 * follow.
 */
using System.Collections.Generic;
using Microsoft.Win32;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using ExtensionMethods = System.ExtensionMethods;

namespace Alvovio.Diag.Ui
{
	[Localize]
	public class RegValueCheckboxWithDropdown : RegValueCheckBox
	{
		public override string DisplayType { get { return "CheckComboBox"; } }
		[Localize]
		public List<LtString> DisplayValues { get; set; }
		private int selected_index = 0;
		public virtual int SelectedIndex
		{
			get { return selected_index; }
			set
			{
				// Assigned before SetValue because SetValue reads selected_index to build the
				// stored value.
				selected_index = value;
				// Always update the value.  If checked, then the value will change.
				// If unchecked, then we need to update the internal dropdown setting.
				SetValue( IsChecked );
			}
		}

		public override bool IsChecked
		{
			// Checked means a value exists at all; unlike the base class, CheckedValue and
			// UncheckedValue are not consulted.
			get { return DisplayValue != null; }
			set { SetValue( value ); }
		}

		public override bool IsEnabled
		{
			get
			{
				return base.IsEnabled;
			}
			set
			{
				base.IsEnabled = value;
				// IsCheckedAndEnabled is computed from this flag and IsChecked, so its change has
				// to be announced whenever either one changes.
				OnPropertyChanged( "IsCheckedAndEnabled" );
			}
		}

		public bool IsCheckedAndEnabled
		{
			get { return IsChecked && IsEnabled; }
		}

		private void SetValue( bool check )
		{
			if (!check)
			{
				// Unchecked means we want to clear the value.
				Value = null;
			}
			else
			{
				// The index itself becomes the stored number, so index 2 writes 2U.
				Value = (uint)selected_index;
			}
			OnPropertyChanged( "IsChecked" );
			OnPropertyChanged( "IsCheckedAndEnabled" );
			OnPropertyChanged( "SelectedIndex" );
		}

		public RegValueCheckboxWithDropdown( string title, string keyName, string valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value, List<LtString> display_values )
			: base( title, keyName, valueName, valueKind, systemView, initial_disabled_value )
		{
			DisplayValues = display_values;
			UncheckedValue = 0U;
			CheckedValue = 1U;
			// With three display values and a stored 5 the index is clamped to 2; with no stored
			// value it starts at 0; with no list the raw number is used unclamped.
			selected_index = DisplayValue == null
				? 0
				: DisplayValues == null
					? (int)DisplayDwordValue
					: ExtensionMethods.Constrain( (int)DisplayDwordValue, 0, DisplayValues.Count - 1 );
		}

		public RegValueCheckboxWithDropdown( RegValueCheckboxWithDropdown that )
			: base( that )
		{
			DisplayValues = that.DisplayValues;
			selected_index = that.selected_index;
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			OnPropertyChanged( "IsCheckedAndEnabled" );
			if (DisplayValue != null)
			{
				if (DisplayValues == null)
				{
					// IntegerUpDown case.
					selected_index = (int)DisplayDwordValue;
				}
				else
				{
					// ComboBox case.
					selected_index = ExtensionMethods.Constrain( (int)DisplayDwordValue, 0, DisplayValues.Count - 1 );
				}
				OnPropertyChanged( "SelectedIndex" );
			}
		}

		public override Alvovio.Help.DebugOption Clone()
		{
			return new RegValueCheckboxWithDropdown( this );
		}
	}
}
