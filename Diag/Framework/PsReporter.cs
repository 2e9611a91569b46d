/*
 * Builds proactive-service reports from script reporters. ParameterizedReporter derives its title
 * and overview string keys from a prefix. PsReport2 can load an SdPsDoc from a resource embedded
 * in a DLL, run the document's resource and data loaders against Db, and write it with a
 * ProactiveService record. PsReporter builds one report and then runs its sub-reporters, giving
 * each one this report as its parent. In Done, each report is either added to its parent or, at
 * the top level, written as an Rpt. Helper methods build table, bar-graph and pie-chart reports
 * from a table name or SQL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Markup;
using System.Xml.Serialization;

using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;
using Doc = Alvovio.Diag.Document;

namespace Alvovio.Diag.Framework
{
    public abstract class ParameterizedReporter : ReporterEx
    {
        public ParameterizedReporter() {
            // LTPrefix starts as whatever ReportName gives at construction, and a later setter can
            // replace it.
            LTPrefix = ReportName;
        }

        protected sealed override bool AddNameToSource { get { return true; } }
        protected sealed override bool NameRequired { get { return true; } }

        public string LTPrefix { get; set; }
        public CategoryType SetCategory { get; set; }
        public override CategoryType Category { get { return SetCategory; } }

        public string SetShortName { get; set; }
        public override string ShortName { get { return SetShortName; } }

        /// <summary>
        /// With LTPrefix "Disk", Overview returns "Disk_Overview_LT" and Title returns
        /// "Disk_Title_LT".
        /// </summary>
        public override string Overview { get { return LTPrefix + "_Overview_LT"; } }
        public override string Title { get { return LTPrefix + "_Title_LT"; } }
        public override string Problem { get { return ""; } }

        /// <summary>
        /// Joins the prefix, sub id and "_LT" into one key and formats it with the parameters, so
        /// sub_id "Row" with prefix "Disk" gives "Disk_Row_LT".
        /// </summary>
        protected string BuildPluginLT(string sub_id, params object[] parameters) {
            return LtString.Format(LTPrefix + "_" + sub_id + "_LT", parameters);
        }
    }

    public abstract class PsReport2 : ReporterBase
    {
        /// <summary>
        /// _PS gathers everything Run collects and is written once in Write. MergeDatabaseTables
        /// reads and writes it directly.
        /// </summary>
        readonly ProactiveService _PS = new ProactiveService();
        Doc.SdPsDoc _SdPsDoc;

        public override string Title { get { return string.Empty; } }
        /// <summary>
        /// While SdPsDocFile stays empty, Run skips document loading and writes only the
        /// ProactiveService record.
        /// </summary>
        protected virtual string SdPsDocFile { get { return string.Empty; } }
        protected virtual string SdPsDocDll { get { return string.Empty; } }
        protected abstract PsUiStrings UiStrings { get; }
        protected virtual System.Data.DataTable MergeReportsFrom { get { return null; } }

        public override CategoryType Category { get { return CategoryType.None; } }

        public List<string> MergeDatabaseTables { get { return _PS.MergeDatabaseTables; } set { _PS.MergeDatabaseTables = value; } }

        protected override SdCmdTbl.Status Init() {
            return SdCmdTbl.Status.Ok;
        }

        public sealed override SdCmdTbl.Status Run() {
            if (SdPsDocFile.IsNullOrEmpty()) {
                Write();
                return SdCmdTbl.Status.Ok;
            }

            // The resource is read from the DLL named by SdPsDocDll through
            // VerifiedAssembly.LoadFromExeDir. If the resource is missing, or does not load as an
            // SdPsDoc, the failure is logged and Run returns Error without writing anything.
            using (var stream = VerifiedAssembly.LoadFromExeDir(SdPsDocDll).GetManifestResourceStream(SdPsDocFile)) {
                if (stream == null) return LogError();
                _SdPsDoc = Alvovio.Help.SdXamlReader.Load(stream) as Doc.SdPsDoc;
                if (_SdPsDoc == null) return LogError();
            }

            // Resources are loaded first, then data, and BeforeSerialize runs last, so Write
            // receives the fully loaded document.
            Doc.LoadResource.All(Db, _SdPsDoc);
            Doc.Load.All(Db, _SdPsDoc);
            _SdPsDoc.BeforeSerialize();
            Write();
            return SdCmdTbl.Status.Ok;
        }

        SdCmdTbl.Status LogError() {
            new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Error1,
                            String.Format("Unable to load SdDoc from Dll: {0}, Path: {1}", SdPsDocDll, SdPsDocFile)).Write(Db);
            return SdCmdTbl.Status.Error;
        }

        /// <summary>
        /// _SdPsDoc is null when no document file was set, and SdPsDocRowId is then left untouched.
        /// Otherwise the document is written first, so its row id goes into the ProactiveService
        /// record.
        /// </summary>
        void Write() {
            if (_SdPsDoc != null) {
                _PS.SdPsDocRowId = _SdPsDoc.Write(Db, ForProduct);
            }
            _PS.Product = ForProduct;
            _PS.SourceCollector = new ObjectName(this);
            // A null UiStrings is replaced by a new default PsUiStrings.
            _PS.UiStrings = (UiStrings == null ? new PsUiStrings() : UiStrings);
            _PS.MergeReportsFrom = MergeReportsFrom;
            _PS.Write(Db);
        }
    }

    /// <summary>
    /// XAML children of a PsReporter go into SubReporters, which forms a tree of reporters.
    /// </summary>
    [ContentProperty("SubReporters")]
    public abstract class PsReporter : ReporterBase
    {
        List<PsReporter> _SubReporters = new List<PsReporter>();
        /// <summary>
        /// Reports are shown to all users unless Display is set.
        /// </summary>
        Display _Display = Display.AllUsers;

        protected internal PsReport PsReport { get; protected set; }
        protected PsReport ParentReport { get; set; }
        public int ParentSequenceId { get; set; }

        public List<PsReporter> SubReporters { get { return _SubReporters; } }

        protected abstract PsReport RunReport();

        public override CategoryType Category { get { return CategoryType.None; } }

        protected override SdCmdTbl.Status Init() {
            return SdCmdTbl.Status.Ok;
        }

        /// <summary>
        /// This report is built before the sub-reporters run, so it exists when they receive it as
        /// ParentReport.
        /// </summary>
        public sealed override SdCmdTbl.Status Run()
        {
            PsReport = RunReport();
            if (PsReport != null) {
                PsReport.Display = Display;  // Display can only be set on the leaf report (e.g, this report can not set the Display of a parent report)
            }

            RunSubReports();
            return SdCmdTbl.Status.Ok;
        }

        void RunSubReports()
        {
            // Each child gets this reporter's report as ParentReport, and this may be null if
            // RunReport returned none. The child is then run through DirectCmd with this reporter.
            // Because ParentReport is set, the child's Done adds its report to that parent rather
            // than writing an Rpt.
            foreach (var r in SubReporters) {
                r.ParentReport = PsReport;
                r.DirectCmd(new ObjectName(), this);
            }
        }

        /// <summary>
        /// NotApplicable turns the report status into Suppress, and Ok or NotRunning become
        /// Helpful; any other status is kept. A report with no ParentReport is written as a new
        /// Rpt, while a child report only joins its parent's SubReports list. As a result, only the
        /// root report of a tree is written here.
        /// </summary>
        protected override void Done(SdCmdTbl.Status status, DateTime? actual_time) {
            if (status == SdCmdTbl.Status.NotApplicable)
                Status = SdRptTbl.StatusType.Suppress;
            else if (Status == SdRptTbl.StatusType.Ok || Status == SdRptTbl.StatusType.NotRunning)
                Status = SdRptTbl.StatusType.Helpful;
            // Reporters with a query-result status log their decorated source as a query entry.
            if (Status == SdRptTbl.StatusType.QResult)
                Log(new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Qry1, DecoratedSource.ToString()));

            if (PsReport != null) {
                // If this reporter's Title is null, the title that RunReport gave the report is
                // kept.
                PsReport.Title = this.Title ?? PsReport.Title;

                if (ParentReport != null) {
                    ParentReport.SubReports.Add(PsReport);
                }
                else {
                    new Rpt().Write(Db, this);
                }
            }
            base.Done(status, actual_time);
        }

        /// <summary>
        /// Places the optional text before the table, then binds the table to the named database
        /// table with an empty header translation prefix and an optional column map.
        /// </summary>
        void RunTableReport(PsReport_WithTable_Base report, string text, string table, string tabletitle, Dictionary<string,string> columnmap)
        {
            if (text != null)
                report.AddParagraphBefore(text);
            report.Table = new PsDoc.Table() { AlternateStyle = true, Title = tabletitle,
                                         DataSource = new TableDataSource() { TableName = table, AutoTranslateColumnHeaderPrefix = "", ColumnMap = columnmap }
                                       };
        }

        void RunSqlReport(PsReport_WithTable_Base report, string text, string sql, string tabletitle, List<string> mergeTables)
        {
            if (text != null)
                report.AddParagraphBefore(text);
            report.Table = new PsDoc.Table() { AlternateStyle = true, Title = tabletitle,
                                         DataSource = new SqlDataSource() { Sql = sql, AutoTranslateColumnHeaderPrefix = "", MergeTables = mergeTables }
                                       };
        }

        protected PsReport_WithTable RunTableReport(string table, string title = null, string text = null, string tabletitle = null,
                                                    Dictionary<string, string> columnmap = null)
        {
            var report = new PsReport_WithTable() { Title = title };
            RunTableReport(report, text, table, tabletitle, columnmap); 
            return report;
        }

        protected PsReport_WithGraph RunBarGraphTableReport(string table, string title = null, string graphtitle = null, string text = null, string tabletitle = null,
                                                            Dictionary<string, string> columnmap = null)
        {
            var report = new PsReport_WithGraph() { Title = title };
            RunTableReport(report, text, table, tabletitle, columnmap); 
            // The graph reads the same database table as the table view, but without the column
            // map.
            report.Graph = new BarGraph() { Title = graphtitle ?? title,
                                            DataSource = new TableDataSource() { TableName = table, AutoTranslateColumnHeaderPrefix = "" }
                                          };
            return report;
        }
        protected PsReport_WithTable RunSqlReport(string sql, string title = null, string text = null, string tabletitle = null, List<string> mergeTables = null)
        {
            var report = new PsReport_WithTable() { Title = title };
            RunSqlReport(report, text, sql, tabletitle, mergeTables); 
            return report;
        }

        /// <summary>
        /// Supplying mergeTables marks the report as mergeable and uses the title as its Id. When
        /// graphsql is null the graph reuses the table's SQL, and when graphtitle is null it reuses
        /// title.
        /// </summary>
        protected PsReport_WithGraph RunBarGraphSqlReport(string sql, string graphsql = null, string title = null, string graphtitle = null, string text = null, string tabletitle = null, List<string> mergeTables = null)
        {
            var report = new PsReport_WithGraph() { Title = title };
            if (mergeTables != null) {
                report.CanMerge = true;
                report.Id = title;
            }

            RunSqlReport(report, text, sql, tabletitle, mergeTables); 
            report.Graph = new BarGraph() { Title = graphtitle ?? title,
                                            DataSource = new SqlDataSource() { Sql = graphsql ?? sql, AutoTranslateColumnHeaderPrefix = "" }
                                          };
            return report;
        }

        /// <summary>
        /// Works like the bar-graph version but draws a pie chart, and mergeTables reaches only the
        /// table's data source.
        /// </summary>
        protected PsReport_WithGraph RunPieChartSqlReport(string sql, string graphsql = null, string title = null, string graphtitle = null, string text = null, string tabletitle = null, List<string> mergeTables = null)
        {
            var report = new PsReport_WithGraph() { Title = title };
            RunSqlReport(report, text, sql, tabletitle, mergeTables); 
            report.Graph = new PieChart() { Title = graphtitle ?? title,
                                            DataSource = new SqlDataSource() { Sql = graphsql ?? sql, AutoTranslateColumnHeaderPrefix = "" }
                                          };
            return report;
        }

        public  Display Display { get { return _Display; } set { _Display = value; } }
    } 

    public class PsTextReport : PsReporter
    {
        /// <summary>
        /// serial is static and shared by all instances, so the first PsTextReport is named "1",
        /// the second "2", and so on.
        /// </summary>
        static int serial; 
        readonly List<TextElement> _Paragraphs = new List<TextElement>();

        public PsTextReport() {
            Name = (++serial).ToString();
        }

        public override string ProgressOperation { get { return "PSCollecting_LT"; } }
        public bool IsPreface { get; set; }
        public bool IsAppendix { get; set; }
        public override string ShortName { get { return SetShortName; } }
        public string SetShortName { get; set; }
        public override string Title { get { return SetTitle; } }
        protected override bool AddNameToSource { get { return true; } }
        protected override bool NameRequired { get { return true; } }
        public string SetTitle { get; set; }
        public List<TextElement> Paragraphs { get { return _Paragraphs; } }

        /// <summary>
        /// Creates a text-only report with this reporter's title and its preface and appendix
        /// flags, then copies in the paragraphs.
        /// </summary>
        protected override PsReport RunReport()
        {
            var report = new PsReport_TextOnly() {
                                              Title = Title,
                                              IsPreface = IsPreface,
                                              IsAppendix = IsAppendix
                                           };
            report.Paragraphs.AddRange(Paragraphs);
            return report;
        }
    }

    /// <summary>
    /// Adds an associated reporter of type T for subclasses to set and read.
    /// </summary>
    public abstract class PsReporter<T> : PsReporter where T : Reporter
    {
        protected internal T AssociatedReporter { get; set; }
    }
}
