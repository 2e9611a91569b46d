using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Factory;
using Alvovio.Help.Globals;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// One report row of the report page: its status, category and place in its product's
    /// report sequence (reports not in the sequence come last), its text for the clipboard, and
    /// the fix it offers.
    /// </summary>
    public class ReportData : NotifyPropertyChanged
    {
        private readonly SdRpt _Rpt;
        private bool _IsVisible = true;

        public ReportData(SdRpt rpt, Dictionary<string, Dictionary<string, int>> sequences)
        {
            _Rpt = rpt;
            Dictionary<string, int> product_sequence;
            int sequence;
            Sequence = rpt.ForProduct != null && sequences.TryGetValue(rpt.ForProduct, out product_sequence) &&
                product_sequence.TryGetValue(rpt.Source.Name, out sequence) ? sequence : int.MaxValue;
        }

        public int Sequence { get; private set; }
        public SdRptTbl.StatusType Status { get { return _Rpt.Status; } }
        public CategoryType Category { get { return _Rpt.Category; } }
        public string Title { get { return _Rpt.Title; } }
        public string StatusText { get { return TranslateStatus(Status); } }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set { _IsVisible = value; OnPropertyChanged("IsVisible"); }
        }

        public static string TranslateStatus(SdRptTbl.StatusType status)
        {
            return LtStringEx.Translate(LtString.AppendLT(status.ToString()));
        }

        /// <summary>
        /// Title and status, then the overview, problem and solution the report stored, each
        /// translated (report texts from the report database, labels from the local one).
        /// </summary>
        internal string GetReportText(DbLang local, DbLang sdb)
        {
            string iso = App.Current.Iso;
            var sb = new StringBuilder();
            sb.AppendLine(sdb.Text(_Rpt.Title, iso));
            sb.AppendLine(local.Text("Status_LT", iso) + ": " + TranslateStatus(Status));
            RptInfo info = LookupInfo();
            if (info != null)
            {
                foreach (string text in new[] { info.Overview, info.Problem, info.Solution })
                {
                    if (!string.IsNullOrEmpty(text))
                        sb.AppendLine(sdb.Text(text, iso));
                }
            }
            return sb.ToString();
        }

        private RptInfo LookupInfo()
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    return SdVarClass.Lookup<RptInfo>(db, _Rpt.RptInfoRowId, App.Current.ExecutionDir, false);
                }
            }
            catch
            {
                // Reports without stored details give their title and status only.
                return null;
            }
        }

        /// <summary>
        /// The fix the report stored, null when it offers none: a fix with a dll is created by its
        /// type name from that file; a product's fix is named "ShortName|id" and handed out by that
        /// product plug-in's LookupFix.
        /// </summary>
        internal IAutofixHandler LookupAutofix()
        {
            RptInfo info = LookupInfo();
            if (info == null || string.IsNullOrEmpty(info.AutofixId))
                return null;
            if (!string.IsNullOrEmpty(info.AutofixDll))
                return ObjectFactory.CreateFromFile<IAutofixHandler>(Path.Combine(App.Current.ExecutionDir, info.AutofixDll), info.AutofixId);
            string[] names = info.AutofixId.Split('|');
            IProductPlugin plugin;
            var product = names.Length == 2 && PelnoFenucts.Current.Plugins.TryGetValue(names[0], out plugin) ? plugin as IAutofixProductPlugin : null;
            return product == null ? null : product.LookupFix(names[1]);
        }

        /// <summary>
        /// Shown while the report's fix has not been completed.
        /// </summary>
        public bool CanFix
        {
            get
            {
                IAutofixHandler handler = LookupAutofix();
                return handler != null && !handler.IsCompleted;
            }
        }

        public ICommand FixCmd
        {
            get { return new RelayCommand(o => RunAutofix(LookupAutofix(), result => { if (result != null) LtMessageBox.Show(result.MessageId, null); })); }
        }

        /// <summary>
        /// Runs the fix: an immediate fix (an autofix with actions runs them in the autofix host)
        /// gives its result at once, a background fix when it raises Completed.
        /// </summary>
        internal void RunAutofix(IAutofixHandler handler, System.Action<AutofixResult> done)
        {
            var background = handler as IAutofixHandlerBackground;
            if (background != null)
            {
                background.Completed = (s, e) => { done(background.AutofixResult); OnPropertyChanged("CanFix"); };
                background.Fix();
                return;
            }
            string error;
            done(((IAutofixHandlerImmediate)handler).Fix(out error));
            OnPropertyChanged("CanFix");
        }
    }
}
