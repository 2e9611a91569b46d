using Alvovio.Diag.Ui;
using Alvovio.Help.UI;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The dialog of a dynamic fix. Before the fix (IsFixApplied false) it asks whether to
    /// download and run it: true for yes. After the fix it shows the result, with the help link
    /// of a failed fix; when a restart is required it asks for it: true to restart now.
    /// </summary>
    internal class DynamicFixVM : IWindowViewModel
    {
        public string TitleText { get; set; }
        public string MessageText { get; set; }
        public string HyperlinkText { get; set; }
        public string HyperlinkTarget { get; set; }
        public bool IsRebootRequired { get; set; }
        public bool IsFixApplied { get; set; }

        public bool? ShowDialog()
        {
            if (!IsFixApplied)
            {
                return LtMessageBox.Show(MessageText, TitleText, "Yes_LT", "No_LT") == "Yes_LT";
            }

            string message = MessageText;
            if (!string.IsNullOrEmpty(HyperlinkTarget))
            {
                message = string.Format("{0}\n\n{1}: {2}", MessageText, HyperlinkText, HyperlinkTarget);
            }

            if (IsRebootRequired)
            {
                return LtMessageBox.Show(message, TitleText, "DynamicFixRebootButtonText_LT", "Close_LT") == "DynamicFixRebootButtonText_LT";
            }

            LtMessageBox.Show(message, TitleText, "Ok_LT");
            return false;
        }
    }

    /// <summary>
    /// The user's temporary folder.
    /// </summary>
    internal class TempFiles
    {
        /// <summary>
        /// %TEMP%, or the system's temporary folder, ending with a separator.
        /// </summary>
        public string GetUsersTempFolderPath()
        {
            string temp = System.Environment.GetEnvironmentVariable("TEMP");
            if (string.IsNullOrEmpty(temp) || !System.IO.Directory.Exists(temp))
            {
                return System.IO.Path.GetTempPath();
            }
            return temp.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? temp : temp + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
