using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Windows.Forms;

namespace Alvovio.Help
{
	/// <summary>
	/// Represents a portion of the state of debug options.  Submodels build up
	/// the state of a debug model.
	/// </summary>
	public abstract class DebugSubmodel
	{
		/// <summary>
		/// Saves the value of each Control of this submodel into the specified dictionary.
		/// </summary>
		public abstract void SaveValues(Dictionary<string, object> value_list);

		/// <summary>
		/// Loads the specified values into the appropriate DebugOptions of this submodel.
		/// </summary>
		public abstract void LoadValues(Dictionary<string, object> value_list);

		/// <summary>
		/// The list of widgets that make up this part of the DebugModel's state
		/// </summary>
		public List<DebugOption> Controls { get; set; }

		/// <summary>
		/// The list of widgets that make up this part of the DebugModel's state
		/// and are currently marked as Visible.
		/// </summary>
		public List<DebugOption> VisibleControls {
			// Builds a new list on every call, so changes to the result do not affect Controls.
			get { return Controls.FindAll(c => c.Visible); }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DebugSubmodel()
		{
			Controls = new List<DebugOption>();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="that">Model to copy</param>
		protected DebugSubmodel(DebugSubmodel that) : this() 
		{
			// Deep copies each option through Clone so the two submodels can change separately.
			foreach (var c in that.Controls)
			{
				Controls.Add(c.Clone());
			}
		}

		/// <summary>
		/// Reads the current system value for each debug option and stores it into the option.
		/// </summary>
		public virtual void ReadFromSystem()
		{
			Controls.ForEach(c => c.ReadFromSystem());
		}

		/// <summary>
		/// Sets each option in this DebugModel to its default enabled value.
		/// </summary>
		public virtual void EnableDefaultDebug()
		{
			Controls.ForEach(c => c.SetDefaultEnabledValue());
		}

		/// <summary>
		/// Sets each option in this DebugModel to its disabled value.
		/// </summary>
		public virtual void DisableDebug()
		{
			Controls.ForEach(c => c.SetDisabledValue());
		}

		/// <summary>
		/// Writes each option in this DebugModel to the system.
		/// </summary>
		public virtual void Commit(bool restoring)
		{
			Controls.ForEach(c => c.Commit());
		}

		public virtual void PreCommit()
		{
			Controls.ForEach(c => c.PreCommit());
		}

		/// <summary>
		/// Indicates if all of the debug options are enabled by default
		/// </summary>
		public virtual bool AllDefaultDebugEnabled
		{
			get { return Controls.TrueForAll(c => c.IsAtLeastDefaultEnabled); }
		}

		public virtual bool RequiresReboot
		{
			// True when any option needs a reboot; an empty submodel needs none.
			get { return !Controls.TrueForAll(c => !c.RequiresReboot); }
		}

		public virtual bool RequiresServiceRestart(bool Restoring = false)
		{
			return !Controls.TrueForAll(c => !c.RequiresServiceRestart(Restoring));
		}

		/// <summary>
		/// Computes the current status of this submodel
		/// </summary>
		public virtual DebugModel.DebugStatus Status
		{
			get
			{
				// An empty submodel counts as Disabled, since TrueForAll holds on an empty list.
				if (Controls.TrueForAll(c => c.IsDebugDisabled))
				{
					return DebugModel.DebugStatus.Disabled;
				}
				else if (Controls.TrueForAll(c => c.IsDefaultEnabled))
				{
					return DebugModel.DebugStatus.DefaultEnabled;
				}
				return DebugModel.DebugStatus.CustomEnabled;
			}
		}

		/// <summary>
		/// List of IDebugActionItem instances that the engine will execute to enable a debug item.
		/// </summary>
		public virtual ICollection<IDebugActionItem> DebugActionsOn { get; set; }

		/// <summary>
		/// List of IDebugActionItem instances that the engine will execute to disable a debug item.
		/// </summary>
		public virtual ICollection<IDebugActionItem> DebugActionsOff { get; set; }
	}

	/// <summary>
	/// A collection of DebugOptions, grouped into DebugSubmodels.
	/// </summary>
	public abstract class DebugModel
	{
		/// <summary>
		/// Assisted state of a debug model.
		/// </summary>
		public enum DebugStatus
		{
			/// <summary>
			/// All controls are disabled
			/// </summary>
			Disabled,
			/// <summary>
			/// All controls are enabled to their default values
			/// </summary>
			DefaultEnabled,
			/// <summary>
			/// One or more of the controls is enabled to a non-default value
			/// </summary>
			CustomEnabled
		}

		#region Abstract members
		/// <summary>
		/// The Submodels that make up this debug model
		/// </summary>
		protected abstract IEnumerable<DebugSubmodel> Submodels { get; }

		/// <summary>
		/// Clones the model
		/// </summary>
		/// <returns>New model equivalent to this one</returns>
		public abstract DebugModel Clone();

		/// <summary>
		/// Test if the specified model equals this one
		/// </summary>
		/// <param name="that">Model to check.</param>
		/// <returns>Whether or not the specified model matches this one</returns>
		public abstract bool Equals(DebugModel that);
		#endregion

		/// <summary>
		/// Reads the current system value for each debug option.
		/// </summary>
		public virtual void ReadFromSystem()
		{
			foreach (var model in Submodels)
			{
				model.ReadFromSystem();
			}
		}

		/// <summary>
		/// Sets each option in this DebugModel to its default enabled value.
		/// </summary>
		public virtual void EnableDefaultDebug()
		{
			foreach (var model in Submodels)
			{
				model.EnableDefaultDebug();
			}
		}

		/// <summary>
		/// Sets each option in this DebugModel to its disabled value.
		/// </summary>
		public virtual void DisableDebug()
		{
			foreach (var model in Submodels)
			{
				model.DisableDebug();
			}
		}

		/// <summary>
		/// Writes each option in this DebugModel to the system.
		/// </summary>
		public virtual void Commit(bool restoring = false)
		{
			// PreCommit runs on every submodel before any Commit, and is skipped entirely when
			// restoring.
			if(!restoring)
			{
				foreach (var model in Submodels)
				{
					model.PreCommit();
				}
			}

			foreach (var model in Submodels)
			{
				model.Commit(restoring);
			}
		}

		/// <summary>
		/// Indicates if all of the debug options are enabled by default
		/// </summary>
		public virtual bool AllDefaultDebugEnabled
		{
			get
			{
				foreach (var model in Submodels)
				{
					if (!model.AllDefaultDebugEnabled)
					{
						return false;
					}
				}
				return true;
			}
		}

		public virtual bool EnableDebugTracingByDefault
		{
			get { return false; }
		}

		public virtual bool SaveDebugConfigurationToXml
		{
			get { return false; }
		}

		public virtual bool RequiresReboot
		{
			get
			{
				foreach (var model in Submodels)
				{
					if (model.RequiresReboot)
					{
						return true;
					}
				}
				return false;
			}
		}

		public virtual bool RequiresServiceRestart(bool Restoring = false)
		{
			foreach (var model in Submodels)
			{
				if (model.RequiresServiceRestart(Restoring))
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool IsRebootExpected
		{
			get { return false; }
		}

		/// <summary>
		/// Computes the current status of the model
		/// </summary>
		public virtual DebugStatus Status
		{
			get
			{
				var allDisabled = true;
				var allDefault = true;
				// Any CustomEnabled submodel decides the result at once; otherwise the model is
				// Disabled only when all submodels are, and DefaultEnabled only when every
				// submodel reports AllDefaultDebugEnabled.
				foreach (var model in Submodels)
				{
					var status = model.Status;
					switch (status)
					{
						case DebugStatus.CustomEnabled:
							return status;
						default:
							allDefault = allDefault && model.AllDefaultDebugEnabled;
							allDisabled = allDisabled && (status == DebugStatus.Disabled);
							break;
					}
				}
				if (allDisabled)
				{
					return DebugStatus.Disabled;
				}
				if (allDefault)
				{
					return DebugStatus.DefaultEnabled;
				}
				return DebugStatus.CustomEnabled;
			}
		}

		/// <summary>
		/// Creates a dictionary of name-value pairs that can be used to restore the state of this
		/// DebugModel on each of its Submodels.
		/// </summary>
		///<returns>The list of all the saved values of all the submodels's controls</returns>
		public virtual Dictionary<string, object> SaveValues()
		{
			// All submodels write into one dictionary, so their option names must be unique; a
			// duplicate key throws or is overwritten depending on the submodel's SaveValues.
			var all_values = new Dictionary<string, object>();
			foreach (var model in Submodels)
			{
				model.SaveValues(all_values);
			}
			return all_values;
		}

		/// <summary>
		/// Loads the specified values into the appropriate DebugOptions of this DebugModel's Submodels.
		/// </summary>
		public virtual void LoadValues(Dictionary<string, object> value_list)
		{
			foreach (var submodel in Submodels)
			{
				submodel.LoadValues(value_list);
			}
		}

		/// <summary>
		/// Creates a list of ValuePairs from the Dictionary produced by SaveValues.  Each value
		/// pair is a name-value pair that can be used to restore the state of this DebugModel.
		/// </summary>
		/// <returns>A list of all the saved values.</returns>
		public List<DebugValue> SaveValuesAsList()
		{
			Dictionary<string, object> values = SaveValues();
			var list = new List<DebugValue>();
			foreach (KeyValuePair<string, object> kvp in values)
			{
				list.Add(new DebugValue(kvp.Key, kvp.Value));
			}
			return list;
		}

		/// <summary>
		/// Converts the argument into an equivalent Dictionary which is then used by the 
		/// other LoadValues method to load values into the model's submodels.
		/// </summary>
		/// <param name="value_list">Name-value pairs produced by SaveValuesAsList.</param>
		public void LoadValues(List<DebugValue> value_list)
		{
			var dict = new Dictionary<string, object>();
			foreach (DebugValue value_pair in value_list) 
			{
				// On duplicate names the last pair wins.
				dict[value_pair.Name] = value_pair.Value;
			}

			LoadValues(dict);
		}

		/// <summary>
		/// List of IDebugActionItem instances that the engine will execute to enable a debug item.
		/// </summary>
		public virtual ICollection<IDebugActionItem> DebugActionsOn { get; set; }

		/// <summary>
		/// List of IDebugActionItem instances that the engine will execute to disable a debug item.
		/// </summary>
		public virtual ICollection<IDebugActionItem> DebugActionsOff { get; set; }
		
		protected DebugModel()
		{
		}
	}
}
