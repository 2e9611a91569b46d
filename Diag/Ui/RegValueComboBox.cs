/*
 * Presents a registry value as a combo box whose selected index is the stored number itself.
 * Setting SelectedIndex writes the index as the value, and each value change notifies
 * SelectedIndex so the bound list follows registry updates.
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
	public class RegValueComboBox : DebugRegValue
	{
		public override string DisplayType { get { return "ComboBox"; } }
		[Localize]
		public List<LtString> DisplayValues { get; set; }
		public string ToolTip { get; set; }

		public virtual int SelectedIndex
		{
			get
			{
				// Clamps to the list range, so a stored 7 with four entries shows index 3 and a
				// negative number shows 0; DisplayValues must be set for this to work.
				return ExtensionMethods.Constrain( (int)DisplayDwordValue, 0, DisplayValues.Count - 1 );
			}
			set
			{
				Value = value;
			}
		}

		public RegValueComboBox( string title, string keyName, string valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value, List<LtString> display_values )
			: base( title, keyName, valueName, valueKind, systemView, initial_disabled_value )
		{
			DisplayValues = display_values;
		}

		public RegValueComboBox( RegValueComboBox that )
			: base( that )
		{
			DisplayValues = that.DisplayValues;
		}

		public override Alvovio.Help.DebugOption Clone()
		{
			return new RegValueComboBox( this );
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			OnPropertyChanged( "SelectedIndex" );
		}
	}
}
