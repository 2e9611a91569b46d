/*
 * Builds an HTML tune-up report, writes it with its stylesheet, scripts and images into a dated
 * folder under the user's Documents folder, adds a desktop-style shortcut to it in the base
 * folder, and opens it. CreateReport first totals the reclaimed disk space into static state, then
 * builds the page, whose service-details block reads that total. Section bodies come from the
 * ICtuReporter objects that CtuReporterFactory creates. Each section derives from
 * CtuReportSection, which wraps a subclass's table rows in a common heading and divider. After the
 * HTML is built, SaveReport patches gauge placeholders with
 * CtuImprovementReporter.TotalImprovement before writing the file.
 */
namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    using Alvovio.Diag.Framework;
    using Alvovio.Diag.Ui;
    using System.Diagnostics;
    using System.IO;
    using System;
    using System.Text;
    using System.Linq;
    using Alvovio.Diag.Tables;
    using System.Globalization;
    using Alvovio.Diag.QuavoTiaTools.Properties;

    using IWshRuntimeLibrary;
    using System.Collections.Generic;
    using File = System.IO.File;
    using LtStringExtensions = Alvovio.Diag.QuavoTiaTools.LtStringExtensions;
    using Process = System.Diagnostics.Process;

    /// <summary>
    /// Entry point for one report run; CaseId should be set before CreateReport so it appears in
    /// the service details.
    /// </summary>
    internal class CtuReporter
    {
        private const string CtuFolder = "Selsarex Support Reports";
        private const string FolderPrefix = "CTU_";
        private const string ShortcutNamePrefix = "CTU Report on ";
        /// <summary>
        /// Resolves to the user's Documents folder; all report output lives beneath it.
        /// </summary>
        private static string TargetDirectory =
            System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Static, so it is replaced on every CreateReport and can be read from outside after a
        /// run.
        /// </summary>
        public static IEnumerable<CtuCleanupItem> CleanedItems;
        public string CaseId { get; set; }
        /// <summary>
        /// Sum of the Size values of CleanedItems, rendered in the service details by
        /// CtuHelper.GetSizeString.
        /// </summary>
        public static long DiskSpaceReclaimed { get; set; }
        /// <summary>
        /// Calls the factory on every read, so each access yields a fresh set of section reporters.
        /// </summary>
        private IEnumerable<ICtuReporter> Reporters
        {
            get
            {
                return CtuReporterFactory.CreateReporters();
            }
        }
        private string CurrentReportsFolder { get; set; }
        private string CurrentReportName { get; set; }
        private string ShortcutName { get; set; }
        private string BaseTargetLocation { get; set; }

        /// <summary>
        /// The disk-space total must be computed before CreateHtml, because CreateServiceDetails
        /// formats DiskSpaceReclaimed while the HTML is built.
        /// </summary>
        public void CreateReport()
        {
            UpdateDiskSpaceReclaied();
            this.SaveReport(this.CreateHtml());
        }

        private void UpdateDiskSpaceReclaied()
        {
            CleanedItems = CleanupItemDataManager.GetCleanedItemsForCtuReport();

            // Reset first because the total is static; without it a second report in the same
            // process would add onto the previous run's sum.
            DiskSpaceReclaimed = 0;
            foreach(CtuCleanupItem item in CleanedItems)
            {
                DiskSpaceReclaimed += item.Size;
            }

        }

        /// <summary>
        /// Maps the application's language code to a specific culture for formatting the service
        /// date. The code "zht" maps to "zh-TW", "pt" maps to "pt-BR", and any unlisted code falls
        /// back to "en-US".
        /// </summary>
        private string GetCultureNameFromTwoLetterISO()
        {
            switch(App.Current.Iso)
            {
                case "en":
                    return "en-US";
                case "de":
                    return "de-DE";
                case "es":
                    return "es-ES";
                case "fr":
                    return "fr-FR";
                case "it":
                    return "it-IT";
                case "pt":
                    return "pt-BR";
                case "ja":
                    return "ja-JP";
                case "ko":
                    return "ko-KR";
                case "zh":
                    return "zh-CN";
                case "zht":
                    return "zh-TW";
                case "ru":
                    return "ru-RU";
                case "sv":
                    return "sv-SE";
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Assembles the page as the header, then the content sections, then the closing body and
        /// html tags. Gauge placeholders are left in the text and are filled in later by
        /// SaveReport.
        /// </summary>
        private string CreateHtml()
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine("<html>");
            this.CreateHeader(html);
            this.CreateContent(html);
            html.AppendLine("</body>");
            html.AppendLine("</html>");
            return html.ToString();
        }

        /// <summary>
        /// The stylesheet and both scripts use bare relative names, so they resolve only because
        /// SaveReport writes those files into the same folder as the report.
        /// </summary>
        private void CreateHeader(StringBuilder html)
        {
            html.AppendLine("<head>");
            html.AppendLine(@"<meta charset=""UTF-8"">");
            html.AppendLine("<title>Computer Tune Up</title>");
            html.AppendLine(@"<link rel=""stylesheet"" type=""text/css"" href=""ReportStyles.css"">");
            html.AppendLine(@"<script src=""justgage.js""></script>");
            html.AppendLine(@"<script src=""raphael-2.1.4.min.js""></script>");
            // Inlines the gauge setup script inside the head. It runs on DOMContentLoaded, after
            // the scripts above have loaded.
            html.AppendLine(this.GetGaugeScript());

            html.AppendLine("</head>");
            html.AppendLine("<body>");

            html.AppendLine("<div id=\"reportHead\">");  // Start Header 
            // Formats today's date with the "D" long-date pattern in the culture chosen by
            // GetCultureNameFromTwoLetterISO, not the thread's current culture.
            html.AppendLine(string.Format("<div class=\"service_date\">{0}: {1}</div>",
                LtStringExtensions.GetTranslation(new LtString("CTU_Report_Service_Date_LT")), DateTime.Now.ToString("D", CultureInfo.CreateSpecificCulture(GetCultureNameFromTwoLetterISO()))));
            html.AppendLine(string.Format("<div class=\"logo_title\"><h1>{0}</h1></div>", LtStringExtensions.GetTranslation(new LtString("CTU_Report_Title_LT"))));
            html.AppendLine("</div>"); // End Header 
        }

        private void CreateContent(StringBuilder html)
        {
            html.AppendLine("<div id=\"content\">"); // Content Top Level
            html.AppendLine(@"<p class=""hrp"" />");
            this.CreateServiceDetails(html);
            // Appends each section's HTML in the order the factory yields them.
            foreach (ICtuReporter reporter in this.Reporters)
            {
                html.AppendLine(reporter.GetHtml());
            }
        }

        private void CreateServiceDetails(StringBuilder html)
        {
            html.AppendLine("<div>");// Service Details
            html.AppendLine(string.Format("<h2>{0}</h2>", LtStringExtensions.GetTranslation(new LtString("CTU_Report_Title_LT"))));
            html.AppendLine(@"<table border='0' cellpadding='0' cellspacing='0' class='seven-col'>"); // Service Details 
            html.AppendLine("<tr>");
            html.AppendLine("<td align=\"middle\"><img src=\"icon_NCTU.png\" border=\"0\" /></td>");
            html.AppendLine(string.Format("<td>{0}:</td>", LtStringExtensions.GetTranslation(new LtString("CTU_Report_Details_Case_ID_LT"))));
            // The case ID is HTML-encoded, so characters such as < or & display literally instead
            // of being parsed as markup.
            html.AppendLine(string.Format("<td><div name=\"caseid\" id=\"caseid\" class='textborder'>{0}</div></td>", System.Net.WebUtility.HtmlEncode(this.CaseId)));
            html.AppendLine(string.Format("<td>{0}:</td>", LtStringExtensions.GetTranslation(new LtString("CTU_Report_Details_FSD_LT"))));
            // Shows the total computed by UpdateDiskSpaceReclaied, so that method must run before
            // this one.
            html.AppendLine(string.Format("<td><div name=\"fds\" id=\"fds\" class=\"textborder\">{0}</div></td>",
                CtuHelper.GetSizeString(DiskSpaceReclaimed)));
            html.AppendLine(@"</tr>");
            html.AppendLine(@"</table>"); // Service Details 
            html.AppendLine(@"<p class=""hrp"" />");
            html.AppendLine("</div>");// Service Details 
        }

        /// <summary>
        /// AssignReportTargets must run first, because every path below is built from the folder
        /// and file names it sets.
        /// </summary>
        private void SaveReport(string content)
        {
            this.AssignReportTargets();
            string reportPath = Path.Combine(BaseTargetLocation, CurrentReportsFolder);
            // Directory.CreateDirectory also creates the missing base folder, so a first run
            // produces both levels.
            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
            }

            // File.CreateText overwrites, so the stylesheet and scripts are rewritten on every
            // run.
            using (StreamWriter outCss = File.CreateText(Path.Combine(reportPath, "ReportStyles.css")))
            {
                outCss.Write(Resources.ReportStyles);
            }

            using (StreamWriter outJS = File.CreateText(Path.Combine(reportPath, "justgage.js")))
            {
                outJS.Write(Resources.JustGage);
            }

            using (StreamWriter outraJS = File.CreateText(Path.Combine(reportPath, "raphael-2.1.4.min.js")))
            {
                outraJS.Write(Resources.raphael_2_1_4_min);
            }


            string resourceToSave = Path.Combine(reportPath, "icon_NCTU.png");
            // FileMode.CreateNew throws if the file exists, so the images are written only when
            // absent and are never refreshed.
            if(!File.Exists(resourceToSave))
            {
                using(FileStream resourceWrite = new FileStream(resourceToSave, FileMode.CreateNew))
                {
                    Resources.icon_NCTU.Save(resourceWrite, System.Drawing.Imaging.ImageFormat.Png);
                }
            }

            resourceToSave = Path.Combine(reportPath, "nlogo.png");
            if (!File.Exists(resourceToSave))
            {
                using (FileStream resourceWrite = new FileStream(resourceToSave, FileMode.CreateNew))
                {
                    Resources.nlogo.Save(resourceWrite, System.Drawing.Imaging.ImageFormat.Png);
                }
            }

            // Widens the gauge range when the improvement reaches its default ceiling. For
            // example, 72 gives max 100 and 30 keeps max 50. This relies on GetGaugeScript
            // emitting exactly "max: 50,".
            if(CtuImprovementReporter.TotalImprovement >= 50)
            {
                content = content.Replace("max: 50,", "max: 100,");
            }

            // Fills the gauge value that GetGaugeScript left as a bare identifier. Only the
            // patched text is written to disk.
            content = content.Replace("totalImprovementPlaceholder",
                CtuImprovementReporter.TotalImprovement.ToString());

            // Same-day runs share the folder and file name, so a later run overwrites that day's
            // report.
            string target = Path.Combine(reportPath, CurrentReportName);
            using (StreamWriter outfile = File.CreateText(target))
            {
                outfile.Write(content);
            }

            // The shortcut is created before the report opens; its failures are logged inside the
            // method and do not stop the report from opening.
            this.CreateReportShortcut();

            OpenReport(target);
        }

        /// <summary>
        /// Process.Start with a file path opens it in its associated application. Any failure is
        /// logged and shown to the user instead of being thrown.
        /// </summary>
        private void OpenReport(string filePath)
        {
            try
            {
                Process.Start(filePath);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogCTUEntry(ex.Message, SdCmdLogTbl.EntryType.Unintended);
                LtMessageBox.Show(LtString.Format("CTU_Report_Open_Failed_LT", filePath), null);
            }
        }

        /// <summary>
        /// Places a .lnk file in the base folder that points to the day's report, with an icon
        /// stored beside the report. Exceptions are logged and swallowed.
        /// </summary>
        private void CreateReportShortcut()
        {
            try
            {
                if (!string.IsNullOrEmpty(CurrentReportName))
                {
                    // The icon is written only once per folder, because CreateNew would throw if
                    // the file already existed.
                    string iconLocationPath = Path.Combine(Path.Combine(BaseTargetLocation, CurrentReportsFolder), "symhelp.ico");
                    if (!File.Exists(iconLocationPath))
                    {
                        using (FileStream resourceWrite = new FileStream(iconLocationPath, FileMode.CreateNew))
                        {
                            Resources.symhelp.Save(resourceWrite);
                        }
                    }


                    // The shortcut name comes from the long date of the run, so one shortcut is
                    // created per day. Because of the existence check below, a same-day rerun
                    // keeps the existing shortcut.
                    string shortcutPath = Path.Combine(this.BaseTargetLocation, ShortcutName) + ".lnk";
                    string targetPath = Path.Combine(Path.Combine(this.BaseTargetLocation, CurrentReportsFolder), CurrentReportName);

                    if (!File.Exists(shortcutPath))
                    {
                        // Uses the Windows Script Host shell object to create the .lnk file; it is
                        // written to disk only when Save is called.
                        IWshShortcut shortcut = (IWshShortcut)new WshShellClass().CreateShortcut(shortcutPath);
                        shortcut.TargetPath = targetPath;
                        shortcut.IconLocation = iconLocationPath;
                        shortcut.WorkingDirectory = Path.Combine(BaseTargetLocation, CurrentReportsFolder);
                        shortcut.Save();
                    }

                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogCTUEntry(string.Format("CtuReporter.CreateReportShortcut() caught general exception: {0}", ex.Message), SdCmdLogTbl.EntryType.Unintended);
            }

        }

        /// <summary>
        /// Derives all names from today's date. For example, "u" gives "yyyy-MM-dd HH:mm:ssZ";
        /// splitting at the space and removing the dashes leaves "yyyyMMdd". That produces the
        /// folder CTU_yyyyMMdd and the file Report_yyyyMMdd.html.
        /// </summary>
        private void AssignReportTargets()
        {
            DateTime dt = DateTime.Today;
            string today = dt.ToString("u");

            string today2 = today.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0].Replace("-", string.Empty);

            this.BaseTargetLocation = Path.Combine(TargetDirectory, CtuFolder);
            this.CurrentReportsFolder = FolderPrefix + today2;
            this.CurrentReportName = string.Format("Report_{0}.html", today2);
            // Uses the thread's current culture for the long date, unlike the service date, which
            // uses the application's language.
            this.ShortcutName = ShortcutNamePrefix + dt.ToString("D");
        }

        /// <summary>
        /// Returns the JustGage configuration for the improvement gauge. Two literal pieces are
        /// later rewritten as text by SaveReport.
        /// </summary>
        private string GetGaugeScript()
        {
            StringBuilder script = new StringBuilder();
            script.AppendLine("<script>");
            script.AppendLine("document.addEventListener(\"DOMContentLoaded\", function(event) {");
            script.AppendLine("var improvementGauge = new JustGage({");
                script.AppendLine("id: 'improvementGauge',");
                // The translated title is inserted inside a JavaScript double-quoted string
                // without escaping.
                script.AppendLine("title: \"" + LtStringExtensions.GetTranslation(new LtString("CTU_Report_Total_Improvements_LT")) + "\",");
                script.AppendLine("titlePosition: \"below\",");
                // Left as a bare identifier so that SaveReport can substitute the numeric total;
                // if it were not replaced, the page script would reference an undefined name.
                script.AppendLine("value: totalImprovementPlaceholder,");
                script.AppendLine("valueFontColor: \"green\",");
                script.AppendLine("gaugeColor: \"#ebe9e9\",");
                script.AppendLine("min: 0,");
                // SaveReport matches this exact text, including the trailing comma, to raise the
                // maximum to 100.
                script.AppendLine("max: 50,");
                script.AppendLine("symbol: '%',");
                script.AppendLine("pointer: true,");
                script.AppendLine("pointerOptions: {");
                script.AppendLine("toplength: -31,");
                script.AppendLine("bottomlength: 15,");
                script.AppendLine("bottomwidth: 7,");
                script.AppendLine("color: '#339933',");
                script.AppendLine("stroke: '#ffffff',");
                script.AppendLine("stroke_width: 0,");
                script.AppendLine("stroke_linecap: 'square'");
                script.AppendLine("},");
                script.AppendLine("shadowOpacity: 0,");
                script.AppendLine("gaugeWidthScale: 0.6,");
                script.AppendLine("customSectors:");
                script.AppendLine("[{");
                script.AppendLine("color : \"#339933\",");
                script.AppendLine("lo : 0,");
                script.AppendLine("hi : 100");
                script.AppendLine("}],");
                script.AppendLine("counter: true");
            script.AppendLine("});");
            script.AppendLine("});");
            script.AppendLine("</script>");
            return script.ToString();
        }
    }

    /// <summary>
    /// Base class for report sections. GetHtml lays out the heading and wrappers, and subclasses
    /// supply only the header text and the rows through AppendData.
    /// </summary>
    abstract class CtuReportSection : ICtuReporter
    {
        #region ICtuReporter Members
        protected abstract string SectionHeader
        {
            get;
        }

        protected abstract void AppendData(StringBuilder html);
        /// <summary>
        /// Wraps AppendData's output in a section div and a data div, followed by a divider. The
        /// header text is inserted without encoding.
        /// </summary>
        public string GetHtml()
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine("<div>"); // Section Level 
            html.AppendLine(string.Format("<h2>{0}</h2>", SectionHeader));
            html.AppendLine("<div>"); // Data Level 
            this.AppendData(html);
            html.AppendLine("</div>"); // Data Level
            html.AppendLine(@"<p class=""hrp"" />");
            html.AppendLine("</div>"); // Section Level

            return html.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Lists each task from WorkPerformedDataManager with its translated status.
    /// </summary>
    class WorkPerformedReporter : CtuReportSection
    {
        protected override string SectionHeader
        {
            get
            {
                return LtStringExtensions.GetTranslation(new LtString("AgentTool_LT"));
            }
        }

        protected override void AppendData(StringBuilder html)
        {
            html.AppendLine("<table border='0' cellpadding='0' class='three-col'>");
            html.AppendLine(string.Format("<tr class='tr-header'><td><h3>{0}</h3></td><td><h3>{1}</h3></td>",
                LtStringExtensions.GetTranslation(new LtString("Work_Performed_LT")),
                LtStringExtensions.GetTranslation(new LtString("CTU_Report_Status_Column_LT"))));

            foreach (string row in this.GetRows())
            {
                html.AppendLine(row);
            }

            html.AppendLine("</table>");
        }

        /// <summary>
        /// A lazy iterator, so LoadAllTasks runs only when AppendData enumerates it. Counting from
        /// zero gives the first row the shaded dkbk class.
        /// </summary>
        private IEnumerable<string> GetRows()
        {
            int count = 0;
            foreach (var item in WorkPerformedDataManager.LoadAllTasks())
            {
                // Both the task name and the status are looked up as translation keys. The status
                // key is "AgentTools_" followed by the BuildLT result.
                yield return CreateRow(LtStringExtensions.GetTranslation(new LtString(item.Name)),
                    LtStringExtensions.GetTranslation(new LtString(string.Format("AgentTools_{0}", item.Status.BuildLT()))), count);
                count++;
            }
        }

        /// <summary>
        /// Even row numbers get the dkbk shading, which alternates the row backgrounds.
        /// </summary>
        private string CreateRow(string workPerformed, string status, int rowCount)
        {
            StringBuilder rowText = new StringBuilder();
            if (rowCount % 2 == 0)
            {
                rowText.Append("<tr class='dkbk'>");
            }
            else
            {
                rowText.Append("<tr>");
            }

            rowText.Append(string.Format("<td>{0}</td><td>{1}</td></tr>", workPerformed, status));

            return rowText.ToString();
        }
    }

    /// <summary>
    /// Shows five fixed rows of operating-system and machine facts gathered by SystemInfoCollector.
    /// </summary>
    class CtuSystemReporter : CtuReportSection
    {
        protected override string SectionHeader
        {
            get
            {
                return LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_Title_LT"));
            }
        }

        protected override void AppendData(StringBuilder html)
        {
            html.AppendLine("<table border='0' cellpadding='0' class='two-col'>");
            html.AppendLine(string.Format("<tr class='tr-header'><td><h3>{0}</h3></td><td><h3>{1}</h3></td>",
                LtStringExtensions.GetTranslation(new LtString("CTU_Report_Description_Column_LT")),
                LtStringExtensions.GetTranslation(new LtString("CTU_Report_Status_Column_LT"))));

            foreach (string row in this.GetRows())
            {
                html.AppendLine(row);
            }

            html.AppendLine("</table>");
        }

        /// <summary>
        /// Post-increment numbers the rows 0 to 4, so rows 0, 2 and 4 are shaded.
        /// </summary>
        private IEnumerable<string> GetRows()
        {
            SystemInfoCollector collector = new SystemInfoCollector();
            int count = 0;
            yield return this.CreateRow(LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_OS_Name_LT")), collector.OSName, count++);
            yield return this.CreateRow(LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_OS_Version_LT")), collector.OSVersion, count++);
            yield return this.CreateRow(LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_SP_Version_LT")), collector.SPVersion, count++);
            yield return this.CreateRow(LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_OS_Architecture_LT")), collector.OSArchitecture, count++);
            yield return this.CreateRow(LtStringExtensions.GetTranslation(new LtString("CTU_Report_System_Computer_Name_LT")), collector.ComputerName, count++);
        }

        /// <summary>
        /// Only the collected value is HTML-encoded; the translated description is inserted as is.
        /// </summary>
        private string CreateRow(string description, string status, int rowCount)
        {
            StringBuilder rowText = new StringBuilder();
            if (rowCount % 2 == 0)
            {
                rowText.Append("<tr class='dkbk'>");
            }
            else
            {
                rowText.Append("<tr>");
            }

            rowText.Append(string.Format("<td>{0}</td><td>{1}</td></tr>", description, System.Net.WebUtility.HtmlEncode(status)));

            return rowText.ToString();
        }
    }

    /// <summary>
    /// Lists only the startup entries whose status changed during the session, together with their
    /// program, publisher and file.
    /// </summary>
    class CtuStartupReporter : CtuReportSection
    {
        protected override string SectionHeader
        {
            get
            {
                return LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Report_Section_Header_LT"));
            }
        }

        protected override void AppendData(StringBuilder html)
        {
            html.AppendLine("<table border='0' cellpadding='0' class='three-col'>");
            html.AppendLine(string.Format("<tr class='tr-header'><td><h3>{0}</h3></td><td><h3>{1}</h3></td><td><h3>{2}</h3></td><td><h3>{3}</h3></td></tr>",
                LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Status_Column_LT")),
                LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Program_Column_LT")),
                LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Publisher_Column_LT")),
                LtStringExtensions.GetTranslation(new LtString("CTU_Startup_File_Column_LT"))));

            foreach (string row in this.GetRows())
            {
                html.AppendLine(row);
            }

            html.AppendLine("</table>");
        }


        /// <summary>
        /// Pre-incrementing the counter makes the first listed row number 1, so here the first row
        /// is unshaded and the second is shaded.
        /// </summary>
        private IEnumerable<string> GetRows()
        {
            int count = 0;
            foreach (CtuStartupItem item in StartupItemDataManager.GetAllItems())
            {
                // Unchanged items are skipped, so the table holds only its header row when nothing
                // was changed.
                if (item.CurrentStatus != item.InitialStatus)
                {
                    string status = string.Empty;
                    // Any status other than these three leaves the label as an empty string.
                    if (CtuStartupItemStatus.Deleted == item.CurrentStatus)
                    {
                        status = LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Status_Deleted_LT"));
                    }
                    else
                    if (CtuStartupItemStatus.Disabled == item.CurrentStatus)
                    {
                        status = LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Status_Disabled_LT"));
                    }
                    else
                    if (CtuStartupItemStatus.Enabled == item.CurrentStatus)
                    {
                        status = LtStringExtensions.GetTranslation(new LtString("CTU_Startup_Status_Enabled_LT"));
                    }

                    yield return this.CreateRow(status, item.ProgramName, item.Publisher, item.FileName, ++count);
                }
            }
        }

        /// <summary>
        /// The program, publisher and file name are HTML-encoded, while the translated status is
        /// inserted unencoded.
        /// </summary>
        private string CreateRow(string status, string program, string publisher, string fileName, int rowCount)
        {
            StringBuilder rowText = new StringBuilder();
            if (rowCount % 2 == 0)
            {
                rowText.Append("<tr class='dkbk'>");
            }
            else
            {
                rowText.Append("<tr>");
            }

            rowText.Append(string.Format("<td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>", status,
                System.Net.WebUtility.HtmlEncode(program),
                System.Net.WebUtility.HtmlEncode(publisher),
                System.Net.WebUtility.HtmlEncode(fileName)));

            return rowText.ToString();
        }
    }
}
