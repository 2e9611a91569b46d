/*
 * Declares the autofix dialog contracts. IAutofix2 supplies the title, item list, button text,
 * actions and CanFixNow flag, and has a Completed method that takes a Db. IAutofixDialog is a
 * window view model that holds one IAutofix2 and exposes Result and ErrorMessage. IReporter
 * exposes a report status.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Help.UI;

namespace Alvovio.Help.AutoFix
{
    public interface IAutofix2 : IAutofixHandlerImmediate
    {
        string Title { get; }
        List<string> Items { get; }
        bool IsDisplayStepsDisplayed { get; }
        string ItemsTitle { get; }
        string AcceptButton { get; }
        ICollection<IDebugActionItem> Actions { get; }
        bool CanFixNow { get; }

        void Completed(Db db);
    }

    public interface IReporter
    {
        SdRptTbl.StatusType Status { get; }
    }

    public interface IAutofixDialog : IWindowViewModel
    {
        IAutofix2 Autofix2 { get; set; }
        AutofixResult Result { get; }
        string ErrorMessage { get; }
    }
}
