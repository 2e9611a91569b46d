/*
 * Models a registry value that is the master switch for a list of child debug options. Read,
 * default-enable, disable and commit go to each child first and then to the base value; PreCommit
 * reaches only the children. After a read, a default or disable, a copy, or a value change, every
 * child's IsEnabled is reset from the abstract _AreSubcontrolsEnabled test. The state queries
 * combine the base result with the children's results, so a subclass only decides when the
 * children are editable.
 */
using System.Collections.Generic;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Help;
namespace Alvovio.Diag.Ui
{
	[Localize]
	public abstract class MasterRegValue : DebugRegValue
	{
		[Localize]
		public List<DebugOption> Controls { get; set; }
		/// <summary>
		/// Filters on each call, so the result is a new list reflecting the current Visible flags.
		/// </summary>
		public List<DebugOption> VisibleControls { get { return Controls.FindAll( c => c.Visible == true ); } }
		protected abstract bool _AreSubcontrolsEnabled();

		public MasterRegValue( string title, string keyName, string valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value )
			: base( title, keyName, valueName, valueKind, systemView, initial_disabled_value )
		{
			Controls = new List<DebugOption>();
		}

		public MasterRegValue( MasterRegValue that )
			: base( that )
		{
			Controls = new List<DebugOption>();
			foreach (DebugOption it in that.Controls)
			{
				Controls.Add( it.Clone() as DebugRegValue );
			}
			// Sets the copied children's enabled state from the copied master value.
			SetSubcontrolStates();
		}

		/// <summary>
		/// True only when the master and every child report the state; an empty Controls list
		/// passes because TrueForAll returns true on an empty list.
		/// </summary>
		public override bool IsAtLeastDefaultEnabled { get { if (base.IsAtLeastDefaultEnabled) return Controls.TrueForAll( c => c.IsAtLeastDefaultEnabled ); else return false; } }
		public override bool IsDefaultEnabled { get { if (base.IsDefaultEnabled) return Controls.TrueForAll( c => c.IsDefaultEnabled ); else return false; } }
		public override bool IsDebugDisabled { get { if (base.IsDebugDisabled) return Controls.TrueForAll( c => c.IsDebugDisabled ); else return false; } }

		public override void Commit()
		{
			Controls.ForEach( c => c.Commit() );
			base.Commit();
		}
		public override void PreCommit()
		{
			Controls.ForEach( c => c.PreCommit() );
		}
		public override void ReadFromSystem()
		{
			Controls.ForEach( c => c.ReadFromSystem() );
			base.ReadFromSystem();
			// Runs after the base read so the child enabled flags follow the freshly read master
			// value.
			SetSubcontrolStates();
		}
		public override bool RequiresReboot
		{
			get
			{
				if (base.RequiresReboot)
					return Controls.Find( c => c.RequiresReboot == true ) != null;
				return false;
			}
		}
		public override bool RequiresServiceRestart( bool Restoring )
		{
			return ( base.RequiresServiceRestart(Restoring) &&
				Controls.Find( c => c.RequiresServiceRestart( Restoring ) == true ) != null
				);
		}
		public override void SetDefaultEnabledValue()
		{
			Controls.ForEach( c => c.SetDefaultEnabledValue() );
			base.SetDefaultEnabledValue();
			SetSubcontrolStates();
		}
		public override void SetDisabledValue()
		{
			Controls.ForEach( c => c.SetDisabledValue() );
			base.SetDisabledValue();
			SetSubcontrolStates();
		}

		private void SetSubcontrolStates()
		{
			// Skips the update while Controls is still null, which is the case before the
			// constructors assign it.
			if (Controls != null)
			{
				bool enable = _AreSubcontrolsEnabled();
				Controls.ForEach( c => c.IsEnabled = enable );
			}
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			SetSubcontrolStates();
		}
	}
}
