/*
 * Holds the reports a merge works on and the hooks a concrete merge must supply: building empty
 * data tables, importing one report into them, reloading the resulting document and the texts of
 * the wizard pages. The generic subclass keeps a typed collection and mirrors each change into the
 * untyped Reports list the wizard pages read, so pages and subclasses see the same reports. Helper
 * methods read system name, model, collection time and IP addresses from a report database,
 * returning empty text or null instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;
using DiagDataTable = System.Data.DataTable;
using System.IO;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Ui.Net3
{
    using Document = Alvovio.Diag.Framework.PsDoc.Document;
    /// <summary>
    /// Manages the data model used when merging one or more reports.
    /// You typically subclass MergeReportsModel<T> to define T to be the subclass of Report you need to keep track of
    /// </summary>
    public abstract class MergeReportsModel
    {
        /// <summary>
        /// Abstract base class representing a report to merge
        /// </summary>
        public abstract class Report : NotifyPropertyChanged
        {
            public string Name { get; set; }

            string _File;
            public string File {
                get { return _File; }
                set {
                    _File = value;
                    OnPropertyChanged("File");
                }
            }

            /// <summary>
            /// Status and ErrorText are computed from File on each read: a null or empty File gives
            /// Failed with the text "NoReportFileLoaded_LT", any other value gives Passed with
            /// empty text.
            /// </summary>
            [DependsOn("File")]
            public SdRptTbl.StatusType Status {
                get {
                    return string.IsNullOrEmpty(File) ? SdRptTbl.StatusType.Failed : SdRptTbl.StatusType.Passed;
                }
            }

            [DependsOn("File")]
            public string ErrorText {
                get { return string.IsNullOrEmpty(File) ? "NoReportFileLoaded_LT" : ""; }
            }

            public bool IsCurrentSdbz { get; set; }

            public ReportFile ReportFile { get; set; }
            public SdbFile SdbFile { get; set; }

            protected Report(string name) {
                Name = name;
            }

            /// <summary>
            /// Copies the file, the flag and the loaded file objects from another report but keeps
            /// this report's Name; setting File raises the change notification for bindings.
            /// </summary>
            public virtual void ReplaceFrom(Report that)
            {
                File = that.File;
                IsCurrentSdbz = that.IsCurrentSdbz;
                ReportFile = that.ReportFile;
                SdbFile = that.SdbFile;
            }
        }

        /// <summary>
        /// Reports left and ready to merge (possibly empty)
        /// </summary>
        readonly ObservableCollection<Report> _Reports = new ObservableCollection<Report>();
        public ObservableCollection<Report> Reports { get { return _Reports; } }

        /// <summary>
        /// Handed to the customer-name step as its reload callback; the document it returns is the
        /// one that page saves.
        /// </summary>
        public abstract Document ReloadDocument();
        /// <summary>
        /// Called once per merge on the background worker, before any ImportData call;
        /// MergeReportsVM then deletes each returned table's rows in the user database and inserts
        /// the new ones.
        /// </summary>
        public abstract Dictionary<string, DiagDataTable> CreateDataTables();
        public abstract void ImportData(Dictionary<string, DiagDataTable> tables, Report report);
        public abstract Report FindReportForDb(Db db);

        public abstract string SelectReportsPageTitle { get; }
        public abstract string SelectReportsPageHeader { get; }
        public abstract string[] SelectReportsTableColumns { get; }

        public abstract string MergeReportsPageTitle { get; }

        public abstract string SdbzDoesNotMatchPrompt { get; }
        public abstract string ReplaceSdbzPrompt { get; }

        /// <summary>
        /// Called from the overlay's OnClosed with whether the wizard was canceled; does nothing
        /// unless overridden.
        /// </summary>
        public virtual void OnMergeComplete(bool was_canceled) { }

        protected string GetOsName(Db db) {
            var sys = DbVarClass<Os.SdSystem>.Lookup(db, App.Current.ExecutionDir);
            return sys != null ? sys.Name : "";
        }

        protected string GetComputerModel(Db db) {
            var sys = DbVarClass<Os.SdSystem>.Lookup(db, App.Current.ExecutionDir);
            return sys != null ? sys.Model : "";
        }

        protected DateTime? GetCollectionTime(Db db) {
            // A missing value comes back as DateTime.MinValue, which is mapped to null.
            var date = DbVar.Get(db, "DateCreated.Sd", DateTime.MinValue);
            return date == DateTime.MinValue ? default(DateTime?) : date;
        }

        protected string GetAllIPAddressesDelimited(Db db) {
            try {
                var ipAddressString = new StringBuilder();

                foreach (var ipAddress in TableRow<NicIp, NicIpTbl>.LookupList(db, new SqlWhere().And(NicIpTbl.TypeI, SqlWhere.Operator.Eq, 3))) {
                    if (ipAddress.Address != "127.0.0.1" && ipAddress.Address != "::1" && !ipAddress.Address.StartsWith("fe80:"))
                        ipAddressString.AppendDelimited(ipAddress.Address, ", ");
                }

                return ipAddressString.ToString();
            } catch { return ""; }
        }
    }


    /// <summary>
    /// Subclass generic base of MergeReportsModel which
    /// allows one to only override ImportData(tables, T report)
    /// and not require any casting in the override.
    /// </summary>
    public abstract class MergeReportsModel<T>: MergeReportsModel where T : MergeReportsModel.Report
    {
        /// <summary>
        /// Hides the base Reports so subclasses add typed items here; the handler below copies them
        /// into the base list and _ReportsAsList.
        /// </summary>
        protected new ObservableCollection<T> Reports { get { return _Reports; } }
        protected IEnumerable<T> ReportsAsList { get { return _ReportsAsList; } }

        readonly ObservableCollection<T> _Reports = new ObservableCollection<T>();
        readonly List<T> _ReportsAsList = new List<T>();


        protected MergeReportsModel()
        {
            _Reports.CollectionChanged += _Reports_CollectionChanged;
        }

        /// <summary>
        /// Add appends the new items to the end of both copies; any other action clears both and
        /// rebuilds them from _Reports in its current order.
        /// </summary>
        void _Reports_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var base_col = base.Reports;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var x in e.NewItems)
                {
                    _ReportsAsList.Add(x as T);
                    base_col.Add(x as T);
                }
            }
            else
            {
                base_col.Clear();
                _ReportsAsList.Clear();
                _ReportsAsList.AddRange(_Reports);
                foreach (T item in _Reports)
                {
                    base_col.Add(item);
                }
            }
        }

        public sealed override void ImportData(Dictionary<string, DiagDataTable> tables, Report report)
        {
            // An argument that is not a T reaches the typed overload as null.
            ImportData(tables, report as T);
        }

        protected abstract void ImportData(Dictionary<string, DiagDataTable> tables, T report);
    }

    internal class ReportToMerge : MergeReportsModel.Report
    {
        public ReportToMerge()
            : base("")
        {
        }
    }
}
