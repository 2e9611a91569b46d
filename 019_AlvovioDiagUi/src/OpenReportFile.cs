using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Opens a saved report (.sdbz, .sddb, .sdb) into the application: checks it, copies its
    /// database to temp and shows it (AppUi.OpenReport).
    /// </summary>
    public class OpenReportFile
    {
        public const string Filter = "Report files (*.sdbz;*.sddb;*.sdb)|*.sdbz;*.sddb;*.sdb";

        public static bool ShowOpenDialog(out string path)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog { Filter = Filter, CheckFileExists = true };
            path = dlg.ShowDialog() == true ? dlg.FileName : null;
            return path != null;
        }

        /// <summary>
        /// False, with a message, when the file is no usable report.
        /// </summary>
        public bool OpenFile(string path, bool sendPing)
        {
            var report = new ReportFile(path, true);
            if (!report.TryOpenFile() || !report.TryCopySdbToTemp(null, true))
            {
                SdMessageBox.Show(LtString.Format("UnableToOpenFile_LT", path) + " (" + report.VersionStr + ")", UiNames.ThisApp);
                return false;
            }
            return AppUi.Current.OpenReport(report.SdbFileInTemp, path);
        }
    }
}
