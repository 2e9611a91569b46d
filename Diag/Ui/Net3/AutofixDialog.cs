using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Help.AutoFix;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The autofix dialog that Alvovio.Help.AutoFix.AutofixDialog.Show loads by name: it runs the
    /// autofix's actions in the autofix host window and, when they succeed, lets the autofix write
    /// its results to the report.
    /// </summary>
    public class AutofixDialog : IAutofixDialog
    {
        public IAutofix2 Autofix2 { get; set; }
        public AutofixResult Result { get; private set; }
        public string ErrorMessage { get; private set; }

        public bool? ShowDialog()
        {
            var window = new AutofixHost(Autofix2.Actions);
            window.ViewModel.WindowTitle = (LtString)Autofix2.Title;
            window.Title = LtStringEx.Translate(Autofix2.Title);
            var shown = window.ShowDialog();
            Result = window.ViewModel.Result;
            ErrorMessage = Result == null ? null : Result.ErrorMessage;
            if (Result != null && Result.Result == AutofixResult.Type.Succeeded)
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    Autofix2.Completed(db);
                }
            }
            return shown;
        }
    }
}
