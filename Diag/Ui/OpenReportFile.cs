using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Help.Pings;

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
        /// False, with a message naming the file and what the check found (ReportFile.Version),
        /// when the file is no usable report. With sendPing an opened report is told by the
        /// OpenFile ping.
        /// </summary>
        public bool OpenFile(string path, bool sendPing)
        {
            var report = new ReportFile(path, true);
            if (!report.TryOpenFile() || !report.TryCopySdbToTemp(null, true))
            {
                LtMessageBox.Show(LtString.Format("UnableToOpenFile_LT", path, report.Version), UiNames.ThisApp);
                return false;
            }
            bool opened = AppUi.Current.OpenReport(report.SdbFileInTemp, path);
            if (opened && sendPing)
                new JsonPing<UiAction>(new UiAction { Activity = UiActivityType.OpenFile, Mode = UiModeType.Ui }).Send();
            return opened;
        }
    }
}
