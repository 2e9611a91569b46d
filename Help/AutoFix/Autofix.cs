/*
 * TextItem is an action item that only carries text. Autofix2 describes one fix: Fix opens
 * AutofixDialog, which blocks until it is closed, and a per-fix flag in the user database records
 * completion, set by Completed and read by IsCompleted. CanFixNow allows a fix only when
 * EnableAutofix is not false and Status is High or Medium; Autofix2<T> takes Status from a
 * reporter.
 */
using System.Collections.Generic;

using Microsoft.Win32;

using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

using Alvovio.Help;
using Alvovio.Help.AutoFix;
using Alvovio.Help.Factory;
using Alvovio.Help.Globals;
using Alvovio.Help.Reporting;
using Alvovio.Help.Services;

using BackgroundWorker = System.ComponentModel.BackgroundWorker;

namespace Alvovio.Help.Autofix
{
	public class TextItem : DebugActionItem
	{
		private readonly string _Name;
		public override string Name { get { return _Name; } }

		private readonly string _StatusText;
		public override string StatusText { get { return _StatusText; } }

		public TextItem(string statusText) : base(DebugActionRebootType.NoActionOnReboot)
		{ _StatusText = statusText; }
		/// <summary>
		/// The one-argument constructor leaves _Name null, so Name returns null.
		/// </summary>
		public TextItem(string statusText, string name) : this(statusText) { _Name = name; }

		/// <summary>
		/// Nothing to execute: the item only shows text, so it reports Ok at once.
		/// </summary>
		protected override Alvovio.Diag.Tables.SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
		{
			return Alvovio.Diag.Tables.SdCmdTbl.Status.Ok;
		}
	}
}

namespace Alvovio.Help.AutoFix
{
	public class AutofixDialog
	{
		/// <summary>
		/// Loads the dialog from the program's own assembly, which holds the UI, and blocks until the
		/// user closes it.
		/// </summary>
		public static AutofixResult Show(IAutofix2 autofix2, out string errorMesg)
		{
			var dlg = ObjectFactory.CreateFromFile<IAutofixDialog>(
				typeof(AutofixDialog).Assembly.Location,
				"Alvovio.Diag.Ui.Net3.AutofixDialog"
				);
			dlg.Autofix2 = autofix2;
			dlg.ShowDialog();
			// Read after ShowDialog returns, when the dialog has closed and set its values.
			errorMesg = dlg.ErrorMessage;
			return dlg.Result;
		}
	}
	public abstract class Autofix2<T> : Autofix2 where T : IReporter
	{
		public T Reporter { get; private set; }

		protected Autofix2() : base()
		{
			T reporter;
			// If the factory has no T registered, Reporter stays default(T).
			if(SdFactory.TryReturn<T>(out reporter)) {
				Reporter = reporter;
			}
		}
		protected Autofix2(T reporter)
			: base()
		{
			Reporter = reporter;
		}

		/// <summary>
		/// Reads Reporter.Status, so a reporter must have come from one of the constructors.
		/// </summary>
		public override StatusType Status { get { return Reporter.Status; } }
	}
	public abstract class Autofix2 : IAutofix2, IAutofixHandlerImmediate
	{
		private readonly string _Name;

		#region AutofixDbId

		/// <summary>
		/// One key per fix; with the default constructor, a subclass Ns.MyFix uses
		/// Autofix_Ns.MyFix.
		/// </summary>
		private string AutofixDbId { get { return "Autofix_" + _Name; } }

		#endregion

		#region IAutofixHandler implementation

		public bool IsCompleted
		{
			get {
				// Any failure opening or reading the database counts as not completed.
				try {
					using (var db = UserSdb.Current.OpenDb())
					{
						return DbVar.Get(db, AutofixDbId, false);
					}
				}
				catch
				{
					return false;
				}
			}
		}

		#endregion

		#region IAutofix2 implementation

		public abstract string AcceptButton { get; }
		public abstract ICollection<IDebugActionItem> Actions { get; }
		public virtual List<string> Items { get { return null; } }
		public virtual string ItemsTitle { get { return string.Empty; } }
		public virtual bool IsDisplayStepsDisplayed { get { return false; } }
		public virtual StatusType Status { get { return StatusType.NotApplicable; } }
		public abstract string Title { get; }
		#endregion

		protected Autofix2() {
			_Name = GetType().FullName;
		}
		protected Autofix2(string name)
		{
			_Name = name;
		}

		#region CanFixNow

		public bool CanFixNow
		{
			get {
				using (var db = UserSdb.Current.Sdb.OpenDb()) {
					// EnableAutofix defaults to true when unset; only an explicit false disables
					// every fix.
					if (!DbVar.Get<bool>(db, "EnableAutofix", true)) {
						return false;
					}
				}
				// Only High or Medium status offers a fix; any other status returns false.
				return Status == StatusType.High || Status == StatusType.Medium;
			}
		}

		#endregion

		#region IAutofixHandler Members

		public Alvovio.Diag.Reporting.AutofixResult Fix(out string errorMsg)
		{
			return AutofixDialog.Show(this, out errorMsg);
		}

		#endregion

		/// <summary>
		/// Sets the flag IsCompleted reads, but IsCompleted sees it only when db is the user
		/// database it opens itself.
		/// </summary>
		public virtual void Completed(Diag.Framework.Db db)
		{
			DbVar.Set(db, AutofixDbId, true, new Alvovio.Diag.Framework.ObjectName());
		}
	}
}
