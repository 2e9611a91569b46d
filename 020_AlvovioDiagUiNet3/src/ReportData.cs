using System.Collections.Generic;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// One report row of the report page: its status, category and place in its product's
    /// report sequence (reports not in the sequence come last), and its text for the clipboard.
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
            try
            {
                RptInfo info;
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    info = SdVarClass.Lookup<RptInfo>(db, _Rpt.RptInfoRowId, App.Current.ExecutionDir, false);
                }
                if (info != null)
                {
                    foreach (string text in new[] { info.Overview, info.Problem, info.Solution })
                    {
                        if (!string.IsNullOrEmpty(text))
                            sb.AppendLine(sdb.Text(text, iso));
                    }
                }
            }
            catch
            {
                // Reports without stored details give their title and status only.
            }
            return sb.ToString();
        }
    }
}
