/*
 * Builds the rows of a threat list. ThreatProcessItem wraps a process and its ThreatProcessModule
 * children, and Evaluate folds those modules into one process status and reputation text key. Each
 * module takes its status and file from a CombinedSmrItem and maps its own reputation to a key.
 * Modules must be filled before Evaluate is called, since it reads them once and keeps nothing up
 * to date afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class ThreatProcessItem : ThreatListItem
    {
		public Alvovio.Diag.Tables.Process Process { get; private set; }
		public override int ProcessId { get { return Process.ProcessId; } }
		public int ProcessBit { get { return Process.Bit; } }
		public override string Name { get { return Process.Name; } }

		public ObservableCollection<ThreatProcessModule> Modules { get; private set; }

		public ThreatProcessItem(Alvovio.Diag.Tables.Process process)
		{
			this.Process = process;
			this.Modules = new ObservableCollection<ThreatProcessModule>();
		}

		/// <summary>
		/// Module whose FileId equals the process's FileId; Evaluate sets it together with the
		/// inherited _File.
		/// </summary>
		private ThreatProcessModule _ImageModule = null;

		/// <summary>
		/// Status starts from InitialStatus and is replaced by a module's file status whenever
		/// CompareStatus returns a negative value. Reputation tracks the lowest RepType among
		/// modules that have an SmrRep, and how many modules share it.
		/// </summary>
		public void Evaluate()
		{
			this.Status = InitialStatus();

			var repType = SmrRepTbl.RepType.GoodMany;
			int count = 0;
			foreach (var module in this.Modules)
			{
				if (module.FileId == Process.FileId)
				{
					_ImageModule = module;
					_File = module.File;
				}

				if (module.File == null)
					continue;

				if (CombinedSmrItem.CompareStatus(module.File.Status, this.Status) < 0)
					this.Status = module.File.Status;

				if (module.File.SmrRep == null)
					continue;

				var rep = module.File.SmrRep.Rep;

				// count 0 means no reputation has been seen yet, so the first one is always taken.
				// Example: GoodMany, BadSome, BadSome gives BadSome with count 2.
				if (count == 0 || rep < repType)
				{
					repType = rep;
					count = 1;
				}
				else if (rep == repType)
					count++;
			}

			// Modules without a file or SmrRep count in Modules.Count but not in count, so they
			// turn "All" into "Some". With zero modules, 0 == 0 and GoodMany fall through to
			// All_NotEnoughInfo.
			var all = (count == this.Modules.Count);
			switch (repType)
			{
				case SmrRepTbl.RepType.BadMany:
					this.Reputation = (LtString)(all ? "ThreatProcessRep_All_NoTrustMany_LT" : "ThreatProcessRep_Some_NoTrustMany_LT");
					break;

				case SmrRepTbl.RepType.BadSome:
					this.Reputation = (LtString)(all ? "ThreatProcessRep_All_NoTrustSome_LT" : "ThreatProcessRep_Some_NoTrustSome_LT");
					break;

				case SmrRepTbl.RepType.GoodTrustAlvovio:
					this.Reputation = (LtString)(all ? "ThreatProcessRep_All_AlvovioTrusted_LT" : "ThreatProcessRep_Some_AlvovioTrusted_LT");
					break;

				case SmrRepTbl.RepType.GoodTrusted:
					this.Reputation = (LtString)(all ? "ThreatProcessRep_All_TrustSome_LT" : "ThreatProcessRep_Some_TrustSome_LT");
					break;

				default:
					this.Reputation = (LtString)(all ? "ThreatProcessRep_All_NotEnoughInfo_LT" : "ThreatProcessRep_Some_NotEnoughInfo_LT");
					break;
			}
		}

		/// <summary>
		/// Only a process with no modules whose lower-cased name is system, idle or audiodg gets a
		/// special case: SecurityRisk when NativePath is empty, otherwise NotThreat.
		/// </summary>
		private SmrLpFileTbl.StatusType InitialStatus()
		{
			var noLoadModulesNames = new List<string>(new string[] { "system", "idle", "audiodg" });
			if (this.Modules.Count == 0 && noLoadModulesNames.Contains(this.Name.ToLower()))
			{
				if (String.IsNullOrEmpty(this.NativePath))
					return SmrLpFileTbl.StatusType.SecurityRisk;
				else
					return SmrLpFileTbl.StatusType.NotThreat;
			}
			else
				return SmrLpFileTbl.StatusType.NotThreat;
		}
	}

	public class ThreatProcessModule : ThreatListItem
	{
		Alvovio.Diag.Tables.ProcessModule _Module;
		public override int ProcessId { get { return _Module.ProcessID; } }
		public long FileId { get { return _Module.FileId; } }
		public override string Name { get { return _Module.Name; } }

		public CombinedSmrItem File { get { return _File; } }

		/// <summary>
		/// A module with no file scores 0.
		/// </summary>
		public override int Score
		{
			get
			{
				if (_File != null)
					return _File.Score;
				else
					return 0;
			}
		}

		/// <summary>
		/// Without a file, Status and Reputation stay unset. With a file but no smrrep, GoodMany
		/// selects the NotEnoughInfo key. Modules always use the "All" keys.
		/// </summary>
		public ThreatProcessModule(Alvovio.Diag.Tables.ProcessModule module, CombinedSmrItem file, Alvovio.Diag.Tables.SmrRep smrrep)
		{
			_Module = module;
			_File = file;

			if (file != null)
			{
				this.Status = file.Status;
				var repType = SmrRepTbl.RepType.GoodMany;
				if (smrrep != null)
					repType = smrrep.Rep;

				switch (repType)
				{
					case SmrRepTbl.RepType.BadMany:
						this.Reputation = (LtString)"ThreatProcessRep_All_NoTrustMany_LT";
						break;

					case SmrRepTbl.RepType.BadSome:
						this.Reputation = (LtString)"ThreatProcessRep_All_NoTrustSome_LT";
						break;

					case SmrRepTbl.RepType.GoodTrustAlvovio:
						this.Reputation = (LtString)"ThreatProcessRep_All_AlvovioTrusted_LT";
						break;

					case SmrRepTbl.RepType.GoodTrusted:
						this.Reputation = (LtString)"ThreatProcessRep_All_TrustSome_LT";
						break;

					default:
						this.Reputation = (LtString)"ThreatProcessRep_All_NotEnoughInfo_LT";
						break;
				}
			}
		}
	}
}
