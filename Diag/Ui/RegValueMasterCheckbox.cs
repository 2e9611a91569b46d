/*
 * Makes a master registry value act as a check box that gates its child options, which are
 * editable only while the box is checked. Checking writes CheckedValue (1U by default) and
 * unchecking writes UncheckedValue (0U); any other displayed value, including none, reads as
 * checked.
 */
using Microsoft.Win32;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
	[Localize]
	public class RegValueMasterCheckbox : MasterRegValue
	{
		public override string DisplayType { get { return "MasterCheckbox"; } }
		public LtString Title2 { get; set; }

		private object _CheckedValue = 1U;
		private object _UncheckedValue = 0U;

		public RegValueMasterCheckbox( string title, string keyName, string valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value )
			: base( title, keyName, valueName, valueKind, systemView, initial_disabled_value )
		{
		}

		public RegValueMasterCheckbox( RegValueMasterCheckbox that )
			: base( that )
		{
			CheckedValue = that.CheckedValue;
			UncheckedValue = that.UncheckedValue;
			Title2 = that.Title2;
		}

		public override Alvovio.Help.DebugOption Clone()
		{
			return new RegValueMasterCheckbox( this );
		}

		public object CheckedValue { get { return _CheckedValue; } set { _CheckedValue = value; } }
		public object UncheckedValue { get { return _UncheckedValue; } set { _UncheckedValue = value; } }
		public virtual bool IsChecked
		{
			get
			{
				// Unlike RegValueCheckBox there is no fallback for a null UncheckedValue, so it
				// must stay non-null here.
				return !_UncheckedValue.Equals( DisplayValue );
			}
			set
			{
				Value = value ? _CheckedValue : _UncheckedValue;
			}
		}

		protected override bool _AreSubcontrolsEnabled()
		{
			return IsChecked;
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			// The base override has already refreshed the children's enabled flags from the new
			// value before this notification.
			OnPropertyChanged( "IsChecked" );
		}
	}
}
