/*
 * Declares the shape of a combo-box debug option: localized display strings, a tooltip, a
 * value-changed callback and an overridable selected index, with DisplayType reporting "ComboBox".
 */
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
	[Localize]
	public abstract class DebugOptionComboBox : DebugOption
	{
		public override string DisplayType { get { return "ComboBox"; } }

		[Localize]
		public List<LtString> DisplayValues { get; set; }
		public string ToolTip { get; set; }
		public OnValueChanged Value_Changed;
		public delegate void OnValueChanged( object newValue, object oldValue );

		public virtual int SelectedIndex { get; set; }
	}
}
