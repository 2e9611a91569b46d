/*
 * Contract for one fix: texts and Actions for the dialog, Fix to run it, IsCompleted and Completed
 * for its done flag, and Status; Autofix2 implements it.
 */
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;

namespace Alvovio.Help.AutoFix
{
	public interface IAutofix2
	{
		string AcceptButton { get; }
		System.Collections.Generic.ICollection<IDebugActionItem> Actions { get; }
		List<string> Items { get; }
		string ItemsTitle { get; }
		bool IsDisplayStepsDisplayed { get;  }
		bool IsCompleted { get; }
		Alvovio.Diag.Reporting.AutofixResult Fix(out string errorMsg);
		void Completed(Alvovio.Diag.Framework.Db db);
		SdRptTbl.StatusType Status { get; }
		string Title { get; }
	}
}
