using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
	/// <summary>
	/// One setting on the debug page: a value read from the system, changed by the user or set to
	/// its default-enabled or disabled form, then committed back to the system.
	/// </summary>
	public abstract class DebugOption : NotifyPropertyChanged
	{
		/// <summary>
		/// Stands for "leave the value as it is".
		/// </summary>
		public static readonly object NoChange = new NoChangeValue();

		public string Title { get; set; }
		public bool Visible { get; set; }

		public virtual bool IsEnabled
		{
			get { return _IsEnabled; }
			set { _IsEnabled = value; OnPropertyChanged("IsEnabled"); }
		}
		bool _IsEnabled;

		/// <summary>
		/// Names the control the page shows for the option.
		/// </summary>
		public virtual string DisplayType { get { return string.Empty; } }

		public virtual object Value { get; set; }
		public virtual object DisplayValue { get { return Value; } set { Value = value; } }
		public virtual object InitialDisabledValue { get; set; }
		public virtual object InterpretIfMissingValue { get; set; }
		public virtual object DefaultDebugEnabledValue { get; set; }

		public virtual ICollection<IDebugActionItem> DebugActionsOn { get { return null; } }
		public virtual ICollection<IDebugActionItem> DebugActionsOff { get { return null; } }

		public abstract void ReadFromSystem();
		public abstract void Commit();
		public virtual void PreCommit() { }
		public abstract void SetDefaultEnabledValue();
		public abstract void SetDisabledValue();

		public abstract bool IsDefaultEnabled { get; }
		public abstract bool IsAtLeastDefaultEnabled { get; }
		public abstract bool IsDebugDisabled { get; }

		public virtual bool RequiresReboot { get { return false; } }
		public virtual bool RequiresServiceRestart(bool Restoring = false) { return false; }

		public abstract DebugOption Clone();

		protected DebugOption()
		{
			Visible = true;
			IsEnabled = true;
		}

		protected DebugOption(DebugOption that)
		{
			Title = that.Title;
			Visible = that.Visible;
			IsEnabled = that.IsEnabled;
		}

		/// <summary>
		/// Takes the value saved under key, when there is one.
		/// </summary>
		public void LoadValue(Dictionary<string, object> value_list, string key)
		{
			object value;
			if (value_list.TryGetValue(key, out value))
				Value = value;
		}
	}

	/// <summary>
	/// Options handled as one: each action goes to every control of the group.
	/// </summary>
	public abstract class DebugOptionGroup : DebugOption
	{
		public List<DebugOption> Controls { get; set; }

		protected DebugOptionGroup(string title)
		{
			Title = title;
			Controls = new List<DebugOption>();
		}

		protected DebugOptionGroup(DebugOptionGroup that) : base(that)
		{
			Controls = that.Controls.ConvertAll(c => c.Clone());
		}

		public override void ReadFromSystem() { Controls.ForEach(c => c.ReadFromSystem()); }
		public override void Commit() { Controls.ForEach(c => c.Commit()); }
		public override void PreCommit() { Controls.ForEach(c => c.PreCommit()); }
		public override void SetDefaultEnabledValue() { Controls.ForEach(c => c.SetDefaultEnabledValue()); }
		public override void SetDisabledValue() { Controls.ForEach(c => c.SetDisabledValue()); }

		public override bool IsDefaultEnabled { get { return Controls.TrueForAll(c => c.IsDefaultEnabled); } }
		public override bool IsAtLeastDefaultEnabled { get { return Controls.TrueForAll(c => c.IsAtLeastDefaultEnabled); } }
		public override bool IsDebugDisabled { get { return Controls.TrueForAll(c => c.IsDebugDisabled); } }
		public override bool RequiresReboot { get { return Controls.Exists(c => c.RequiresReboot); } }
		public override bool RequiresServiceRestart(bool Restoring = false) { return Controls.Exists(c => c.RequiresServiceRestart(Restoring)); }
	}

	/// <summary>
	/// A saved option value under its name.
	/// </summary>
	[Serializable]
	public class DebugValue
	{
		public string Name { get; set; }
		public object Value { get; set; }

		public DebugValue() { }
		public DebugValue(string name, object value) { Name = name; Value = value; }
	}
}
