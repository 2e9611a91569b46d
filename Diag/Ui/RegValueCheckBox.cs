/*
 * Binds a check box to one registry value: checking writes CheckedValue and unchecking writes
 * UncheckedValue, which default to the unsigned numbers 1 and 0. The checked state is read back
 * from the displayed value, and each value change also raises a notification for IsChecked so
 * bound UI refreshes.
 */
using System;
using Microsoft.Win32;

using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
	public class RegValueCheckBox : DebugRegValue
	{
		private object _CheckedValue = 1U;
		private object _UncheckedValue = 0U;

		public override string DisplayType { get { return "CheckBox"; } }
		public object CheckedValue { get { return _CheckedValue; } set { _CheckedValue = value; } }
		public object UncheckedValue { get { return _UncheckedValue; } set { _UncheckedValue = value; } }

		public RegValueCheckBox( string title, string keyName, string valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value )
			: base( title, keyName, valueName, valueKind, systemView, initial_disabled_value )
		{
		}

		public override Alvovio.Help.DebugOption Clone()
		{
			return new RegValueCheckBox( this );
		}
		public RegValueCheckBox( RegValueCheckBox that )
			: base( that )
		{
			CheckedValue = that.CheckedValue;
			UncheckedValue = that.UncheckedValue;
		}

		public virtual bool IsChecked 
		{ 
			get 
			{
				// With no unchecked value it falls back to InterpretIfMissingValue; if both are
				// null, any non-null displayed value counts as checked. Otherwise any value other
				// than the unchecked one, such as 2U with the defaults, reads as checked.
				object uncheckedValue = _UncheckedValue ?? InterpretIfMissingValue;
				return (uncheckedValue == null)
					? DisplayValue != null
					: !uncheckedValue.Equals( (object)DisplayValue );
			} 
			set 
			{
				Value = value ? _CheckedValue : _UncheckedValue;
			} 
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			//  The Value code changes the registry which will call
			// OnValueChanged but the IsChecked doesn't implement events
			// and we need to tell UI that it has probably changed.
			OnPropertyChanged( "IsChecked" );
		}
	}
}
