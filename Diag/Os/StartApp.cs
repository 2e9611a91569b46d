/*
 * A debug action that requires confirmation and launches a file with Process.Start. When
 * IsRestartInDb is set, IsRestart and FileName are read from Db variables keyed by AppName;
 * otherwise the local fields are used. StatusText picks localization keys from the run status and
 * the restart flag.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;

namespace Alvovio.Diag.Os
{
	public class StartApp : DebugActionItem
	{
		private string fileName = string.Empty;
		private bool isRestart;

		public bool IsRestart
		{
			get
			{
				// Reads the key StartApp.<AppName>.IsRestart with a default of false, ignoring the
				// local field.
				if (IsRestartInDb == true)
				{
					using (Db _Db = App.Current.Sdb.OpenDb())
					{
						return DbVar.Get<bool>(_Db, "StartApp." + AppName + ".IsRestart", false);
					}
				}
				return isRestart;
			}
			set
			{
				// The local field is always updated, and the value is also written to the Db when
				// IsRestartInDb is set.
				isRestart = value;

				if (IsRestartInDb == true)
				{
					using (Db _Db = App.Current.Sdb.OpenDb())
					{
						DbVar.Set<bool>(_Db, "StartApp." + AppName + ".IsRestart", value, new ObjectName(this));
					}
				}
			}
		}
		public bool IsRestartInDb { get; private set; }
		public override bool ConfirmationRequired { get { return true; } }

		public string AppName { get; set; }

		public string FileName
		{
			// The setter writes only the local field, which the getter uses only when
			// IsRestartInDb is false.
			get
			{
				if (IsRestartInDb == true)
				{
					using (Db _Db = App.Current.Sdb.OpenDb())
					{
						return DbVar.Get<string>(_Db, "StartApp." + AppName + ".FileName", string.Empty);
					}
				}
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		public StartApp(string appname, bool isRestartInDb = false) : base(DebugActionRebootType.Optional)
		{
			this.AppName = appname;
			IsRestartInDb = isRestartInDb;
		}

		public override string Name { get { return AppName; } }

		public override string StatusText
		{
			get
			{
				// Any status other than these three, failures included, selects the failure key.
				switch (this.RunStatus)
				{
					case SdCmdTbl.Status.Collect:
						return (IsRestart == false) ? "StartAppX_LT" : "RestartAppX_LT";

					case SdCmdTbl.Status.CollectCmdWorking:
						return (IsRestart == false) ? "StartingAppX_LT" : "RestartingAppX_LT";

					case SdCmdTbl.Status.Successful:
						return (IsRestart == false) ? "StartedAppX_LT" : "RestartedAppX_LT";
				}

				return (IsRestart == false) ? "FailedToStartAppX_LT" : "FailedToRestartAppX_LT: ";
			}
		}

		protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
		{
			// An empty file name counts as success with nothing launched.
			if (string.IsNullOrEmpty(FileName))
			{
				return SdCmdTbl.Status.Successful;
			}

			try
			{
				// The started process is not waited for; any exception from the launch yields
				// Failed.
				Process.Start(FileName);
				return SdCmdTbl.Status.Successful;
			}
			catch (Exception)
			{
                return SdCmdTbl.Status.Failed;
            }
		}
	}
}
