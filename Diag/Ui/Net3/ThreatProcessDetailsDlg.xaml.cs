/*
 * Backs a window showing one ThreatProcessItem: its figures and a grid of its loaded modules. At
 * construction the view model formats bitness, priority and CPU times into bindable text. It also
 * estimates run time from the time of a process-list log entry in the scan database. Clicking a
 * module that has a file record opens PotentialRiskDetailsDlg for that file. Two commands copy
 * either the module grid or a full report to the clipboard as tab-separated text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Tables.SdRptTbl;
using Alvovio.Diag.Ui.Net3.Controls;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help;


namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatProcessDetailsDlg.xaml
    /// </summary>
    public partial class ThreatProcessDetailsDlg : Window
    {
        public ThreatProcessDetailsDlg(ThreatProcessItem item)
        {
            // The view model is assigned before InitializeComponent, so bindings find it as soon
            // as the XAML loads; View.TheGrid is read only later, from the copy commands.
            DataContext = new ThreatProcessDetailsDlgVM(this, item);

            InitializeComponent();
        }
    }

    [Localize]
    class ThreatProcessDetailsDlgVM : WindowViewModel<ThreatProcessDetailsDlg>
    {
        private ThreatProcessItem _Process;
        public LtString Title { get; set; }

        public StatusType Status
        {
            get
            {
                return _Process.Status.ToRptStatus();
            }
        }


        public ICommand CopyListToClipBoardCmd { get; set;}
        public ICommand CopyReportToClipBoardCmd { get; set; }

        public ThreatProcessDetailsDlgVM(ThreatProcessDetailsDlg view, ThreatProcessItem process) : base(view)
        {
            _Process = process;
            InitStrings();
            CopyListToClipBoardCmd = new RelayCommand(o => CopyListToClipboard());
            CopyReportToClipBoardCmd = new RelayCommand(o => CopyReportToClipboard());
            
            // Bitness, priority and the three CPU times are computed once here rather than on each
            // read.
            ProcessBitness = LtString.Format(@"Architecture_LT", process.ProcessBit);
            ProcessPriority = LtString.Format(process.Process.PriorityClass);
            ProcessTotalCpuTime = FormatCpuTime(@"total_LT", _Process.Process.TotalProcessorTimeSecs);
            ProcessUserCpuTime = FormatCpuTime(@"user_LT", _Process.Process.UserProcessorTimeSecs);
            ProcessKernelCpuTime = FormatCpuTime(@"kernel_LT", _Process.Process.PrivilegedProcessorTimeSecs);
            ModuleList = process.Modules;

            try
            {
                // Run time is measured against the verbose log entry from the ScProcessAll source
                // as log time minus process start. For example, start 10:00:00 and log 11:01:05
                // give 3665 s, shown as '1h 1m 5s'.
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    var where = new SqlWhere();
                    where.And(SdCmdLogTbl.EntryTypeI, SqlWhere.Operator.Equal, (int)SdCmdLogTbl.EntryType.Verbose);
                    where.And(SdCmdLogTbl.Source_LTH, SqlWhere.Operator.Equal, @"Alvovio.Diag.Os.ScProcessAll");
                    SdCmdLog cmdLog = SdCmdLog.Lookup(db, where);

                    // Skipped when no entry exists, when the start time is DateTime.MinValue, or
                    // when the entry is older than the start, so the span is never negative.
                    if (cmdLog != null && _Process.Process.StartTime != DateTime.MinValue && cmdLog.Time >= _Process.Process.StartTime)
                    {
                        TimeSpan span = cmdLog.Time - _Process.Process.StartTime;
                        ProcessRunTime = FormatTime((Int64)span.TotalSeconds);
                    }
                }
            }
            catch
            {
            }

            // Database failures are swallowed, so any case without a computed span falls back to
            // the Unknown_LT id.
            if (ProcessRunTime == null)
                ProcessRunTime = @"Unknown_LT";
        }

        void InitStrings()
        {
            Title = UiNames.ThisApp + " - ProcessDetails_LT";
        }

        /// <summary>
        /// Gives the raw status, while Status above converts it to the report status type.
        /// </summary>
        public SmrLpFileTbl.StatusType ProcessStatus
        {
            get
            {
                return _Process.Status;
            }
        }

        public string ProcessName
        {
            get
            {
                return _Process.Name;
            }
        }

        public string ProcessWindowTitle
        {
            get
            {
                return _Process.Process.WindowTitle;
            }
        }


        [LocalizeFromCollected]
        public LtString ProcessBitness { get; set; }

        public int ProcessHandles
        {
            get
            {
                return _Process.Process.HandleCount;
            }
        }

        public LtString ProcessPriority { get; set; }
        public LtString ProcessRunTime { get; set; }

        public LtString ProcessTotalCpuTime { get; set; }
        public LtString ProcessUserCpuTime { get; set; }
        public LtString ProcessKernelCpuTime { get; set; }

        /// <summary>
        /// Each memory figure is read from _Process.Process on every get and formatted by
        /// SdConvert.FormatSize.
        /// </summary>
        public string ProcessPhysicalMemory { get { return SdConvert.FormatSize(_Process.Process.WorkingSet); } }
        public string ProcessVirtualMemory { get { return SdConvert.FormatSize(_Process.Process.VirtualMemorySize); } }
        public string ProcessKernelMemory { get { return SdConvert.FormatSize(_Process.Process.NonpagedSystemMemorySize); } }

        [Localize]
        public ObservableCollection<ThreatProcessModule> ModuleList
        {
            get; private set;
        }

        /// <summary>
        /// Splits whole seconds into units and drops leading zero units, but once a larger unit is
        /// printed every smaller one follows. For example, 90061 gives '1d 1h 1m 1s', 3605 gives
        /// '1h 0m 5s', and 42 gives '42s'.
        /// </summary>
        private String FormatTime(Int64 time)
        {
            int days = (int)(time / 60 / 60 / 24);
            int hours = (int)(time / 60 / 60 % 24);
            int minutes = (int)(time / 60 % 60);
            int seconds = (int)(time % 60);

            String result = "";

            if (days > 0)
                result += days + "d ";

            if (hours > 0 || result.Length > 0)
                result += hours + "h ";

            if (minutes > 0 || result.Length > 0)
                result += minutes + "m ";

            result += seconds + "s";
            return result;
        }

        private String FormatCpuTime(String ltid, Int64 time)
        {
            // The formatted time fills slot {1} and the id for total, user or kernel fills slot
            // {2}.
            return LtString.Format("{1} ({2})", FormatTime(time), ltid);
        }

        /// <summary>
        /// Clicks on anything other than a ThreatProcessModule, or on a module without a File, are
        /// ignored. Otherwise the item dialog opens modally, owned by this window.
        /// </summary>
        public ICommand ItemClickedCmd { get 
        { 
            return new RelayCommand(o => { 
                var itemClicked = o as ThreatProcessModule;
                
                if (itemClicked == null)
                    return;

                if (itemClicked.File != null)
                {
                    var itemDlg = new PotentialRiskDetailsDlg(itemClicked.File);
                    itemDlg.Owner = View;
                    itemDlg.ShowDialog();
                }
            }); 
        }}

        void CopyListToClipboard()
        {
            // Copies only the module table, using the default language handle rather than the
            // neutral one used by the full report.
            using (DbLang dblang = App.Current.OpenDbLang())
            {
                StringBuilder report = new StringBuilder();
                AddModuleTable(report, dblang);

                SdClipboard.SetText(report.ToString());
            }
        }

        void AddModuleTable(StringBuilder report, DbLang dblang)
        {            
                        report.AppendLine(LtStringEx.Translate(LtString.Format("{1}\t{2}\t{3}\t{4}\t{5}\t{6}", "ModuleName_LT", "Score_LT", "Reputation_LT", "Product_LT", "Company_LT", "Path_LT"), dblang));
                        // Reads the grid's Items rather than ModuleList, so rows come in the order
                        // the grid holds them; entries that are not modules are skipped.
                        foreach(var item in View.TheGrid.Items)
                        {
                            var module = item as ThreatProcessModule;
                            if(module != null)
                            {
                                report.AppendLine(module.Name + "\t" + module.Score + "\t" + LtStringEx.Translate(module.Reputation.Id, dblang) + "\t" + module.ProductName + "\t" + module.CompanyName + "\t" + module.NativePath);
                            }
                        }
        }


        void CopyReportToClipboard()
        {
            // Opens the language database in the neutral translation context, so every label in
            // this report is translated in that context.
            using (DbLang dblang = App.Current.OpenDbLang(TranslationContext.Neutral))
            {
                StringBuilder report = new StringBuilder();

                report.AppendLine(ProcessName);
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:", "ProcessDetails_LT"), dblang));
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "ProcessMainWindowTitle_LT"), dblang) + ProcessWindowTitle);
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "ProcessArchitecture_LT"), dblang) + LtStringEx.Translate(ProcessBitness.Id, dblang));
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "OpenHandles_LT"), dblang) + ProcessHandles);
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t{2}", "Priority_LT", ProcessPriority.Id), dblang));
                report.AppendLine();
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "PhysicalMemory_LT"), dblang) + ProcessPhysicalMemory);
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "VirtualMemory_LT"), dblang) + ProcessVirtualMemory);
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "KernelMemory_LT"), dblang) + ProcessKernelMemory);
                report.AppendLine();
                // Run and CPU times are held as LtString values, so their ids are translated here;
                // the user and kernel lines are indented under the total.
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "TotalRunningTime_LT"), dblang) + LtStringEx.Translate(ProcessRunTime.Id, dblang));
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t", "CpuTime_LT"), dblang) + LtStringEx.Translate(ProcessTotalCpuTime.Id, dblang));
                report.AppendLine("\t" + LtStringEx.Translate(ProcessUserCpuTime.Id, dblang));
                report.AppendLine("\t" + LtStringEx.Translate(ProcessKernelCpuTime.Id, dblang));
                report.AppendLine();
                AddModuleTable(report, dblang);

                SdClipboard.SetText(report.ToString());
            }
        }
    }
}
