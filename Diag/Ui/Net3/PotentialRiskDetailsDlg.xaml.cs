/*
 * Backs a details window for one CombinedSmrItem. The window class only loads its XAML and hands
 * the item to a view model, which turns it into bindable text, file facts, status values and a
 * table of scoring tests. Construction order matters: setting ThreatItem fills the file rows,
 * InitStrings derives the labels, and the cached test list is built and sorted by numeric score.
 * Only after that are the heuristic row created and the unused list's scores bracketed.
 * DisplayTests shows the list that decided the score, or both lists when unused tests are toggled
 * on. A copy command flattens the same data into tab-separated clipboard text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Tables.SdRptTbl;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;


using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for PotentialRiskDetailsDlg.xaml
    /// </summary>
    public partial class PotentialRiskDetailsDlg : Window
    {
        public PotentialRiskDetailsDlg(CombinedSmrItem item)
        {
            InitializeComponent();

            // The view model is created after InitializeComponent, so the XAML elements exist
            // before the window gets its data context.
            DataContext = new PotentialRiskDetailsDlgVM(this,item);
        }


    }


    /// <summary>
    /// Most properties read ThreatItem directly, so the item must be non-null once constructed;
    /// only InitFileDetails and GetRecommendationString check for null.
    /// </summary>
    [Localize]
    public class PotentialRiskDetailsDlgVM : WindowViewModel<PotentialRiskDetailsDlg>
    {
        public LtString ItemType { get; set; }

        [DependsOn("ItemType")]
        public string TypeAndName
        {
            get
            {
                // ThreatItem.Name is read on every get, while the DependsOn attribute ties
                // refreshes of this value only to ItemType.
                return ItemType.Text + ": " + ThreatItem.Name;
            } 
        }



        private CombinedSmrItem _threatItem;  

        public string RecommendationDetailsStr { get; set; }

        public string ReputationDetailsStr { get; set; }

        public LtString Title { get; set; }

        [DependsOn("ShowUnusedTests")]
        public string ToggleUnusedTestsLabel 
        { 
            get 
            { 
                // Returns a string id, not display text. It flips with ShowUnusedTests, so the
                // button offers to hide tests while they are shown.
                return ShowUnusedTests ? "TAS_HideUnusedTests_LT" : "TAS_ShowUnusedTests_LT";
            }
        }

        /// <summary>
        /// Holds the label/value rows for the file section, rebuilt in place by InitFileDetails;
        /// the same list instance serves bindings and the clipboard report.
        /// </summary>
        private List<KeyValuePair<string, string>> _FileDetails = new List<KeyValuePair<string, string>>();
        public List<KeyValuePair<string, string>> FileDetails
        {
            get
            {
                return _FileDetails;
            }
        }


        void AddFileDetail(string label, string value)
        {
            // The label id fills slot {1} of a pattern that adds a colon. The value is stored as
            // given, so a null value gives a row with no value.
            FileDetails.Add(new KeyValuePair<string, string>(LtString.Format("{1}:", label), value));
        }
        

        void InitFileDetails()
        {
            // The flag and the rows are reset first, so a null item or a non-file item ends with
            // an empty list and IsItemFile false.
            IsItemFile = false;
            FileDetails.Clear();

            CombinedSmrItem item = ThreatItem;

            if (item != null)
            {
                // A non-zero FileId marks a file. A file whose FileInfo is null still counts as a
                // file but gets no rows, not even hashes.
                IsItemFile = item.FileId != 0;

                if (IsItemFile && item.FileInfo != null)
                {
                    AddFileDetail("Path_LT", item.FileInfo.NativePath);
                    
                    // Version, company and product rows appear only when version data exists; path
                    // and hashes are added regardless.
                    if (item.FileInfo.Version != null)
                    {
                        AddFileDetail("Version_LT", item.FileInfo.Version.Version);
                        AddFileDetail("Company_LT", item.FileInfo.Version.CompanyName);
                        AddFileDetail("Product_LT", item.FileInfo.Version.ProductName);
                    }

                    AddFileDetail("SHA256", item.SHA256);
                    AddFileDetail("MD5", item.MD5);
                }
            }
        }

        public ICommand ToggleUnusedTestsCmd
        {
            get
            {
                // A new command object is returned on each read. It only flips ShowUnusedTests,
                // and DisplayTests and the label follow through their DependsOn links.
                return new RelayCommand(o =>
                    {
                        ShowUnusedTests = !ShowUnusedTests;
                    });
            }
        }

        public StatusType Status
        {
            get
            {
                return ThreatItem.Status.ToRptStatus();
            }
        }

        [Localize]
        public CombinedSmrItem ThreatItem
        {
            get
            {
                return _threatItem;
            }
            set
            {
                // The file rows are rebuilt before the change notification, so listeners see rows
                // that match the new item.
                _threatItem = value;
                InitFileDetails();
                OnPropertyChanged("ThreatItem");
            }

        }


        /// <summary>
        /// Holds at most one synthetic row, added by DisplayHeuristicInformation only when PeStatus
        /// yields a non-zero heuristic score.
        /// </summary>
        private List<LpTest_Translated> _HeuristicTest = new List<LpTest_Translated>();
        [Localize]
        public List<LpTest_Translated> HeuristicTest
        {
            get
            {
                return _HeuristicTest;
            }
        }

        public List<LpTest_Translated> AllTests
        {
            get
            {
                // The list that decided the score goes first. For example, with a heuristic score
                // the heuristic row leads and the LpTestsTranslated rows follow.
                return ScoreDeterminedByHeuristicTest
                    ? MergeLists(HeuristicTest, LpTestsTranslated)
                    : MergeLists(LpTestsTranslated, HeuristicTest); 
            }
        }

        static List<T> MergeLists<T>(List<T> a, List<T> b)
        {
            // Copying into a new list lets b be appended without changing a or b.
            List<T> ret = new List<T>(a);
            ret.AddRange(b);
            return ret;
        }

        private List<LpTest_Translated> _LpTestsTranslated;
        [Localize]
        public List<LpTest_Translated> LpTestsTranslated
        {
            get
            {
                // The list is built once from ThreatItem.LpTests and cached. The constructor's
                // in-place sort and SetScoreUnused both act on this same instance.
                if (_LpTestsTranslated == null)
                {
                    _LpTestsTranslated = new List<LpTest_Translated>();
                    foreach (Alvovio.Diag.Tables.SmrLpTest ThreatLpTest in ThreatItem.LpTests)
                    {
                        // Only the file-size test gets its unit translated. Units are checked in
                        // KB, MB, GB, TB order and only the first match is replaced; for example,
                        // '512 KB' becomes '512 ' followed by the translation of KB_LT for the
                        // current UI language.
                        if (ThreatLpTest.Test == "SmrTestFileSize_LT")
                        {
                            string valueStr = ThreatLpTest.Value;
                            if (!string.IsNullOrEmpty(valueStr) && valueStr.Contains("KB"))
                            {
                                valueStr = valueStr.Replace("KB", LtStringEx.Translate("KB_LT", UiProperties.Current.Iso));
                                LpTest_Translated trans = new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, valueStr, ThreatLpTest.Score);
                                _LpTestsTranslated.Add(trans);
                            }
                            else if (!string.IsNullOrEmpty(valueStr) && valueStr.Contains("MB"))
                            {
                                valueStr = valueStr.Replace("MB", LtStringEx.Translate("MB_LT", UiProperties.Current.Iso));
                                LpTest_Translated trans = new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, valueStr, ThreatLpTest.Score);
                                _LpTestsTranslated.Add(trans);
                            }
                            else if (!string.IsNullOrEmpty(valueStr) && valueStr.Contains("GB"))
                            {
                                valueStr = valueStr.Replace("GB", LtStringEx.Translate("GB_LT", UiProperties.Current.Iso));
                                LpTest_Translated trans = new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, valueStr, ThreatLpTest.Score);
                                _LpTestsTranslated.Add(trans);
                            }
                            else if (!string.IsNullOrEmpty(valueStr) && valueStr.Contains("TB"))
                            {
                                valueStr = valueStr.Replace("TB", LtStringEx.Translate("TB_LT", UiProperties.Current.Iso));
                                LpTest_Translated trans = new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, valueStr, ThreatLpTest.Score);
                                _LpTestsTranslated.Add(trans);
                            }
                            else
                                _LpTestsTranslated.Add(new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, ThreatLpTest.Value, ThreatLpTest.Score));

                        }
                        else
                        {
                            _LpTestsTranslated.Add(new LpTest_Translated(ThreatLpTest.Result, ThreatLpTest.Test, ThreatLpTest.Value, ThreatLpTest.Score));
                        }
                    }

                }

                return _LpTestsTranslated;
            }
        }

        /// <summary>
        /// Set true only by DisplayHeuristicInformation, when one list's scores get bracketed.
        /// Otherwise it stays false and the toggle never changes DisplayTests.
        /// </summary>
        public bool HasUnusedTests
        {
            get; 
            set;
        }

        bool _ShowUnusedTests = false;
        public bool ShowUnusedTests
        {
            get
            {
                return _ShowUnusedTests;
            }

            set
            {
                _ShowUnusedTests = value;
                // Only ShowUnusedTests is raised; DisplayTests and ToggleUnusedTestsLabel refresh
                // through their DependsOn attributes.
                OnPropertyChanged("ShowUnusedTests");
            }
        }

        [DependsOn("ShowUnusedTests")]
        public List<LpTest_Translated> DisplayTests
        {
            get
            {
                // Both lists show only when unused tests exist and the user asked for them;
                // otherwise only the list that decided the score is shown.
                if (HasUnusedTests && ShowUnusedTests)
                {
                    return AllTests;
                }

                return ScoreDeterminedByHeuristicTest ? HeuristicTest : LpTestsTranslated;
            }
        }

        public StatusType FileReputationStatus
        {
            get
            {
                // An item without reputation data is shown as informational rather than mapped
                // from a reputation value.
                return ThreatItem.SmrRep == null ? StatusType.StInformational
                    : ThreatItem.SmrRep.Rep.ToRptStatus();
            }
        }

        public ICommand LocateFileCmd { get; set; }

        public ICommand CopyReportToClipBoardCmd { get; set; }

        /// <summary>
        /// Set in DisplayHeuristicInformation: true when the item's final Score differs from
        /// LpScore.
        /// </summary>
        bool ScoreDeterminedByHeuristicTest = false;
        public PotentialRiskDetailsDlgVM(PotentialRiskDetailsDlg view, CombinedSmrItem threatItem) 
            : base(view)
        {
            // Assigning through the property builds FileDetails before InitStrings reads
            // ThreatItem.
            ThreatItem = threatItem;
            InitStrings();

            // Stays at its default of false when SideEffects is null; the list copy is only used
            // to count entries.
            if(ThreatItem.SideEffects != null)
            {
                List<SmrSideEffect> associatedItems = new List<SmrSideEffect>(ThreatItem.SideEffects);
                if(associatedItems.Count > 0)
                {
                    AreAssociatedItemsPresent = true;
                }
                else
                {
                    AreAssociatedItemsPresent = false;
                }
            }

            LocateFileCmd = new RelayCommand(OnLocateFileCmd);
            CopyReportToClipBoardCmd = new RelayCommand(o => CopyReportToClipboard());

            // Sorts the cached list ascending by integer score, before DisplayHeuristicInformation
            // wraps scores in brackets. A bracketed score such as '[-20]' would no longer parse
            // with Convert.ToInt32. A null score converts to 0.
            LpTestsTranslated.Sort((LpTest_Translated a, LpTest_Translated b) =>
                {
                    return Convert.ToInt32(a.Score).CompareTo(Convert.ToInt32(b.Score));
                });
            
            DisplayHeuristicInformation();
            UpdateIsoText();
            // DisplayTests has no setter, so its change is announced by name once the heuristic
            // row and flags are final.
            OnPropertyChanged("DisplayTests");

        }

        public bool IsItemFile
        {
            get; 
            set;
        }

        public bool AreAssociatedItemsPresent
        {
            get;
            set;
        }

        private void InitStrings()
        {
            ItemType = ThreatItem.Type.Id;

            // The title joins the application name to a string id.
            Title = UiNames.ThisApp + " - ThreatItemDetails_LT";

            RecommendationDetailsStr = GetRecommendationString();

            // Without reputation data the id Unknown_LT is used; otherwise
            // SmrLpTest.ConvertRepType turns the reputation value into a string.
            ReputationDetailsStr = ThreatItem.SmrRep == null
                ? "Unknown_LT"
                : Alvovio.Diag.Smr.SmrLpTest.ConvertRepType(ThreatItem.SmrRep.Rep);
            
        }

        void DisplayHeuristicInformation()
        {
            string informationStr = "Unknown_LT";
            // Builds one synthetic row with a translated test name and a zero score, to be filled
            // in from SmrReason and PeStatus below.
            LpTest_Translated heuristicTest = new LpTest_Translated("", LtStringEx.Translate("Heuristicdetermination_LT"), "", 0);

            try
            {
                // An exception while reading SmrReason, or a reason not listed here, leaves the
                // text as Unknown_LT.
                switch (ThreatItem.SmrReason.GetEnumItem<SmrReason>())
                {
                    case SmrReason.ReasonUnsure:
                        informationStr = "SMRReason_ReasonUnsure_LT";
                        break;
                    case SmrReason.ReasonExternal:
                        informationStr = "SMRReason_ReasonExternal_LT";
                        break;
                    case SmrReason.ReasonSigned:
                        informationStr = "SMRReason_ReasonSigned_LT";
                        break;
                    case SmrReason.ReasonNotSuspicious:
                        informationStr = "SMRReason_ReasonNotSuspicious_LT";
                        break;
                    case SmrReason.ReasonName:
                        informationStr = "SMRReason_ReasonName_LT";
                        break;
                    case SmrReason.ReasonHidden:
                        informationStr = "SMRReason_ReasonHidden_LT";
                        break;
                    case SmrReason.ReasonContent:
                        informationStr = "SMRReason_ReasonContent_LT";
                        break;
                    case SmrReason.ReasonReputation:
                        informationStr = "SMRReason_ReasonReputation_LT";
                        break;
                }
            }
            catch (Exception)
            {
            }

            
            // The row's result is the item's status id, and its information is the translated
            // reason text.
            heuristicTest.Result = ThreatItem.StatusStr.Id;
            if(informationStr != null)
            {
                heuristicTest.Information = LtStringEx.Translate(informationStr);
            }

            int heuristicScore = 0;
            // Only three PE statuses give a score: RiskLevel1 and KnownBad give -100, KnownRisk
            // gives -300. Any other status leaves 0, and no heuristic row is added.
            switch (ThreatItem.PeStatus)
            {
                case SmrLpFileTbl.StatusType.StRiskLevel1:
                case SmrLpFileTbl.StatusType.StKnownBad:
                    heuristicScore = -100;
                    break;
                case SmrLpFileTbl.StatusType.StKnownRisk:
                    heuristicScore = -300;
                    break;
            }

            HeuristicTest.Clear();
            if(heuristicScore != 0)
            {
                heuristicTest.Score = heuristicScore.ToString();
                HeuristicTest.Add(heuristicTest);
            }

            // A final Score that differs from LpScore means heuristics decided it. For example,
            // with Score -300 and LpScore -40, the LpTestsTranslated scores become '[-20]' and
            // similar, and are hidden until toggled. When the two scores match, the heuristic row,
            // if present, is the one marked unused.
            if (ThreatItem.Score != ThreatItem.LpScore)
            {
                ScoreDeterminedByHeuristicTest = true;
                HasUnusedTests = true;
                ShowUnusedTests = false;
                SetScoreUnused(LpTestsTranslated);
            }
            else
            {
                ScoreDeterminedByHeuristicTest = false;
                if (HeuristicTest.Count > 0)
                {
                    HasUnusedTests = true;
                    ShowUnusedTests = false;
                    SetScoreUnused(HeuristicTest);
                }
            }
        }

        /// <summary>
        /// Marks scores as not counted by wrapping them in brackets, so '-20' becomes '[-20]'; null
        /// or empty scores are left alone.
        /// </summary>
        static void SetScoreUnused(IEnumerable<LpTest_Translated> tests)
        {
            foreach (LpTest_Translated test in tests)
            {
                if (!string.IsNullOrEmpty(test.Score))
                {
                    test.Score = "[" + test.Score + "]";
                }
            }
        }


        string GetRecommendationString()
        {
            // Returns a string id for each of the four known recommendations, and Unknown_LT for a
            // null item or any other value.
            if (ThreatItem != null)
            {
                switch (ThreatItem.Recommend)
                {
                    case SmrItem.RecommendType.Good:
                        return "SmrItemRecommendType_Good_LT";
                    case SmrItem.RecommendType.Investigate:
                        return "SmrItemRecommendType_Investigate_LT";
                    case SmrItem.RecommendType.Remove:
                        return "SmrItemRecommendType_Remove_LT";
                    case SmrItem.RecommendType.Submit:
                        return "SmrItemRecommendType_Submit_LT";
                    default:
                        return "Unknown_LT";


                }
            }
            else
            {
                return "Unknown_LT";
            }
        }

        void OnLocateFileCmd(object o)
        {
            // Passes ThreatItem.FilePath to FileSystem.ShowInExplorer; the command is created
            // whether or not the item is a file.
            FileSystem.ShowInExplorer(ThreatItem.FilePath);            
        }


        void CopyReportToClipboard()
        {
            // All translations in the report go through this language handle, which is disposed
            // after the text reaches the clipboard.
            using(DbLang dblang = App.Current.OpenDbLang())
            {
                StringBuilder report = new StringBuilder();

                report.AppendLine(TypeAndName);
                // The label id and the recommendation id share one pattern, so a single
                // translation call handles the whole line.
                report.AppendLine(LtStringEx.Translate(LtString.Format("{1}:\t{2}", "Recommendation_LT", RecommendationDetailsStr), dblang));
                report.AppendLine();

                // File details, reputation, score and tests appear only for file items; associated
                // items can follow for any item.
                if (IsItemFile)
                {
                    if (FileDetails != null)
                    {
                        report.AppendLine(LtStringEx.Translate("FileDetails_LT"));
                        foreach (KeyValuePair<string, string> detail in FileDetails)
                        {
                            report.AppendLine("\t" + LtStringEx.Translate(detail.Key, dblang) + "\t" + detail.Value);
                        }
                        report.AppendLine();
                    }

                    report.AppendLine(LtStringEx.Translate(LtString.Format("{1}\t{2}", "FileReputation_LT", ReputationDetailsStr), dblang));
                    report.AppendLine();

                    report.AppendLine(LtStringEx.Translate("FileScore_LT", dblang) + "\t" + ThreatItem.Score);
                    report.AppendLine();

                    // Uses DisplayTests, so the copied table matches what the dialog currently
                    // shows, including bracketed scores and the state of the unused-tests toggle.
                    if (DisplayTests != null)
                    {
                        report.AppendLine(LtStringEx.Translate(LtString.Format("\t{1}\t{2}\t{3}\t{4}", "Test_LT", "Result_LT", "Score_LT", "Details_LT"), dblang));
                        foreach (LpTest_Translated test in DisplayTests)
                        {
                            // Each row takes the display text of the test, result and information,
                            // with the score string as is.
                            report.AppendLine(test.Test.Text + "\t" + test.Result.Text + "\t" + test.Score + "\t" + test.Information.Text);
                        }
                        report.AppendLine();
                    }
                }

                if (AreAssociatedItemsPresent && ThreatItem != null && ThreatItem.SideEffects != null)
                {
                    report.AppendLine(LtStringEx.Translate("AssociatedItems_LT", dblang));
                    foreach (SmrSideEffect item in ThreatItem.SideEffects)
                    {
                        // Each side effect is listed with its target, one per line.
                        report.AppendLine("\t" + item.SideEffect + "\t" + item.Target);
                    }
                    report.AppendLine();
                }

                // The finished report is placed on the clipboard as Unicode text through
                // SdClipboard.
                SdClipboard.SetData(DataFormats.UnicodeText, report.ToString());
            }
        }
    }
}
