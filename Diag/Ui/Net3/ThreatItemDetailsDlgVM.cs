/*
 * View model for a dialog showing the details of one CombinedSmrItem: label texts, recommendation,
 * file reputation, the tests behind its score, associated items, and commands to show the file in
 * Explorer or copy a text report. The constructor sets ThreatItem first because InitStrings and
 * every derived value read it. It then sorts the translated tests by score and calls
 * DisplayHeuristicInformation, which builds the optional heuristic row, decides whether the
 * heuristic or the translated tests set the score, and wraps the other list's scores in brackets.
 * DisplayTests picks which of these lists the view shows and is re-read whenever ShowUnusedTests
 * changes.
 */
using Alvovio.Diag.ComponentRegistry;
using Alvovio.Diag.Framework.Algorithms;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Logging;
using Alvovio.Diag.Fw.FileSignature;
using Alvovio.Diag.Framework.UiFw;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Gui;
using Alvovio.Diag.RptMgr;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3.Dlg;
using Alvovio.Diag.Ui.Net3.Utility;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Fw;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using System.IO;

using SmrLpTest = Alvovio.Diag.Smr.SmrLpTest;
using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class ThreatItemDetailsDlgVM : WindowViewModel
    <ThreatItemDetailsDlg>
    {
        /// <summary>
        /// Label texts assigned from localization keys in InitStrings and bound by the view.
        /// </summary>
        public LtString ItemType { get; set; }
        public LtString Title { get; set; }
        public LtString RecommendationStr { get; set; }
        public LtString FileDetailsStr { get; set; }

        public LtString PathStr { get; set; }
        public LtString VersionStr { get; set; }
        public LtString SHA256Str { get; set; }
        public LtString MD5Str { get; set; }

        public LtString FileReputationStr { get; set; }
        public LtString FileScoreStr { get; set; }

        public LtString TestStr { get; set; }
        public LtString ResultStr { get; set; }
        public LtString ScoreStr { get; set; }
        public LtString InformationStr { get; set; }
        public LtString AssociatedItemsStr { get; set; }

        public LtString FileStr { get; set; }
        public LtString RegistryvalueStr { get; set; }

        public LtString LocateFileStr { get; set; }
        public LtString RecommendationDetailsStr { get; set; }
        public LtString CopyreporttoclipboardStr { get; set; }

        public LtString ProductStr { get; set; }
        public LtString CompanyStr { get; set; }
        public LtString ReputationDetailsStr { get; set; }

        public LtString ShowUnusedTestsStr { get; set; }
        public LtString HideUnusedTestsStr { get; set; }

        /// <summary>
        /// Computed from ThreatItem on each read; it raises no change notification of its own.
        /// </summary>
        public SdRptTbl.StatusType Status
        {
            get
            {
                return ThreatItem.Status.ToRptStatus();
            }
        }

        private CombinedSmrItem _threatItem;
        [Localize]
        public CombinedSmrItem ThreatItem
        {
            get
            {
                return _threatItem;
            }
            set
            {
                // Raising the notification does not rebuild LpTestsTranslated, which keeps the
                // tests of the item present when it was first read.
                _threatItem = value;
                OnPropertyChanged("ThreatItem");
            }
        }

        /// <summary>
        /// Holds at most one row, the heuristic determination, and is refilled by
        /// DisplayHeuristicInformation.
        /// </summary>
        List<LpTest_Translated> _HeuristicTest = new List<LpTest_Translated>();
        [Localize]
        public List<LpTest_Translated> HeuristicTest
        {
            get
            {
                return _HeuristicTest;
            }
        }

        private List<LpTest_Translated> _LpTestsTranslated;

        // This will give the list of all the available tests
        public List<LpTest_Translated> AllTests
        {
            get
            {
                // The list that determined the score comes first. Each read builds a new list, but
                // the rows are the same objects as in the two source lists.
                if (ScoreDeterminedByHeuristicTest)
                {
                    return MergeLists(HeuristicTest, LpTestsTranslated);
                }
                else
                {
                    return MergeLists(LpTestsTranslated, HeuristicTest);
                }
            }
        }

        /// <summary>
        /// Returns a new list with a's items followed by b's; neither input is changed.
        /// </summary>
        private static List<T> MergeLists<T>(List<T> a, List<T> b)
        {
            var c = new List<T>(a);
            c.AddRange(b);
            return c;
        }

        [Localize]
        public List<LpTest_Translated> LpTestsTranslated
        {
            get
            {
                // Built once, on the first read, from ThreatItem.LpTests. Later reads return this
                // same list, which the constructor sorts in place and SetScoreUnused may edit.
                if (_LpTestsTranslated == null)
                {
                    _LpTestsTranslated = new List<LpTest_Translated>();

                    foreach (var lpTest in ThreatItem.LpTests)
                    {
                        _LpTestsTranslated.Add(new LpTest_Translated(
                            lpTest.Result,
                            lpTest.Test,
                            lpTest.Value,
                            lpTest.Score
                        ));
                    }
                }
                return _LpTestsTranslated;
            }
        }
        
        // This boolean is to say whether there are tests that are not used to compute the score
        public bool HasUnusedTests { get; set; }

        /// <summary>
        /// Toggled from the view; the notification makes DisplayTests, marked DependsOn this
        /// property, re-evaluate.
        /// </summary>
        public bool ShowUnusedTests
        {
            get
            {
                return _ShowUnusedTests;
            }
            set
            {
                _ShowUnusedTests = value;
                OnPropertyChanged("ShowUnusedTests");
            }
        }

        /// <summary>
        /// Set only in DisplayHeuristicInformation: true when the item's Score differs from its
        /// LpScore.
        /// </summary>
        private bool ScoreDeterminedByHeuristicTest;

        private bool _ShowUnusedTests;

        // This one is bound to the displayed tests checkbox to show either the old 'DisplayedTests' or the new 'AllTests' over the listview
        [DependsOn("ShowUnusedTests")]
        public List<LpTest_Translated> DisplayTests
        {
            get
            {
                // Example: with Score -300 and LpScore 40, the unused tests are the translated
                // ones. Showing them returns AllTests with the heuristic row first; otherwise only
                // HeuristicTest is returned. When HasUnusedTests is false the checkbox has no
                // effect.
                if (HasUnusedTests && ShowUnusedTests)
                {
                    return AllTests;
                }
                else if (!ScoreDeterminedByHeuristicTest)
                {
                    return LpTestsTranslated;
                }
                else
                {
                    return HeuristicTest;
                }
            }
        }

        public SdRptTbl.StatusType FileReputationStatus
        {
            get
            {
                // Items without reputation data report UnknownStatus.
                if (ThreatItem.SmrRep != null)
                {
                    return ThreatItem.SmrRep.Rep.ToRptStatus();
                }
                else
                {
                    return SdRptTbl.StatusType.UnknownStatus;
                }
            }
        }

        /// <summary>
        /// Must run after ThreatItem is set, because ItemType, the recommendation and the
        /// reputation text are read from it.
        /// </summary>
        void InitStrings()
        {
            Title = UiNames.ThisApp + " - ThreatItemDetails_LT";
            RecommendationStr = "Recommendation:_LT";
            FileDetailsStr = "FileDetails_LT";
            PathStr = "Path_LT";
            ProductStr = "Product:_LT";
            CompanyStr = "Company:_LT";
            VersionStr = "Version:_LT";
            SHA256Str = "SHA256_LT";
            MD5Str = "MD5_LT";
            FileReputationStr = "FileReputation_LT";
            FileScoreStr = "FileScore_LT";
            TestStr = "Test_LT";
            ResultStr = "Result_LT";
            ScoreStr = "Score_LT";
            InformationStr = "Information_LT";
            AssociatedItemsStr = "AssociatedItems_LT";
            FileStr = "File_LT";
            RegistryvalueStr = "SpeSmrItem_RegistryValue_LT";
            LocateFileStr = "LocateFile_LT";
            ItemType = LtString.Format("({1})", ThreatItem.Type);
            ShowUnusedTestsStr = "TAS_ShowUnusedTests_LT";
            HideUnusedTestsStr = "TAS_HideUnusedTests_LT";
            CopyreporttoclipboardStr = "Copyreporttoclipboard_LT";
            RecommendationDetailsStr = GetRecommendationString();

            // Without reputation data the details fall back to the Unknown text.
            if (ThreatItem.SmrRep != null)
            {
                ReputationDetailsStr = SmrLpTest.ConvertRepType(ThreatItem.SmrRep.Rep);
            }
            else
            {
                ReputationDetailsStr = "Unknown_LT";
            }
        }

        /// <summary>
        /// Builds the heuristic row (reason text, status, and a fixed score), then decides which
        /// test list drove the item's score and brackets the scores of the list that did not.
        /// </summary>
        void DisplayHeuristicInformation()
        {
            string k = "Unknown_LT";
            var testResult = new LpTest_Translated("", "Heuristicdetermination_LT".Translate(), "", 0);

            // Result
            try
            {
                var r = SdConvert.GetEnumItem<SmrReason>(ThreatItem.SmrReason);
                switch (r)
                {
                    case SmrReason.SmrUnsure:
                        k = "SMRReason_ReasonUnsure_LT";
                        break;
                    case SmrReason.HasExtRep:
                        k = "SMRReason_ReasonExternal_LT";
                        break;
                    case SmrReason.IsSigned:
                        k = "SMRReason_ReasonSigned_LT";
                        break;
                    case SmrReason.NotSuspicious:
                        k = "SMRReason_ReasonNotSuspicious_LT";
                        break;
                    case SmrReason.NameMatchSmrAll:
                        k = "SMRReason_ReasonName_LT";
                        break;
                    case SmrReason.HiddenFile:
                        k = "SMRReason_ReasonHidden_LT";
                        break;
                    case SmrReason.FileContentMatch:
                        k = "SMRReason_ReasonContent_LT";
                        break;
                    case SmrReason.ReputationMatch:
                        k = "SMRReason_ReasonReputation_LT";
                        break;
                }
            }
            catch (Exception)
            {
            }

            testResult.Result = ThreatItem.StatusStr.Id;
            if (k != null) testResult.Information = k.Translate();

            // Score
            int attributedScore = 0;
            // Fixed scores: -100 for BadUnsigned or RepBad, -300 for GoodSigned. Any other status
            // keeps 0, and no heuristic row is added.
            switch (ThreatItem.PeStatus)
            {
                case SmrLpFileTbl.StatusType.BadUnsigned:
                case SmrLpFileTbl.StatusType.RepBad:
                    attributedScore = 0 - 100;
                    break;
                case SmrLpFileTbl.StatusType.GoodSigned:
                    attributedScore = 0 - 300;
                    break;
                default:
                    break;
            }

            // Cleared first so the list never holds more than the one row built here.
            HeuristicTest.Clear();
            if (attributedScore != 0)
            {
                testResult.Score = attributedScore.ToString();
                HeuristicTest.Add(testResult);
            }

            // When the final score differs from the score of the translated tests, the heuristic
            // decided it, so the translated test scores are marked unused, e.g. "25" becomes
            // "[25]". Otherwise the translated tests decided it, and only a heuristic row, if
            // present, is marked. ShowUnusedTests starts false, so the decisive list is displayed
            // first.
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
        /// Wraps each non-empty score in brackets. A score already wrapped would get a second pair,
        /// so it is applied once per list.
        /// </summary>
        private static void SetScoreUnused(IEnumerable<LpTest_Translated> tests)
        {
            foreach (var test in tests)
            {
                if (!string.IsNullOrEmpty(test.Score))
                {
                    test.Score = "[" + test.Score + "]";
                }
            }
        }

        /// <summary>
        /// Maps the recommendation to a localization key. A null item or an unlisted value gives
        /// "Unknown_LT".
        /// </summary>
        private LtString GetRecommendationString()
        {
            var returnValue = "Unknown_LT";
            if (ThreatItem != null)
            {
                switch (ThreatItem.Recommend)
                {
                    case SmrItem.RecommendType.Good:
                        returnValue = "SmrItemRecommendType_Good_LT";
                        break;
                    case SmrItem.RecommendType.Investigate:
                        returnValue = "SmrItemRecommendType_Investigate_LT";
                        break;
                    case SmrItem.RecommendType.Remove:
                        returnValue = "SmrItemRecommendType_Remove_LT";
                        break;
                    case SmrItem.RecommendType.Submit:
                        returnValue = "SmrItemRecommendType_Submit_LT";
                        break;
                    default:
                        return returnValue;
                }
            }
            return returnValue;
        }

        public ICommand LocateFileCmd { get; set; }
        public ICommand CopyReportToClipBoardCmd { get; set; }

        public ThreatItemDetailsDlgVM(ThreatItemDetailsDlg view, CombinedSmrItem threatItem)
        : base(view)
        {
            ThreatItem = threatItem;
            InitStrings();
            // A nonzero FileId marks a file item, which enables the file details section and the
            // file part of the report.
            if (ThreatItem.FileId != 0)
            {
                IsItemFile = true;
            }
            else
            {
                IsItemFile = false;
            }

            // When SideEffects is null, AreAssociatedItemsPresent stays false and the report skips
            // associated items.
            if (ThreatItem.SideEffects != null)
            {
                var sideEffectsList = new List<SmrSideEffect>(ThreatItem.SideEffects);
                if (sideEffectsList.Count > 0)
                {
                    AreAssociatedItemsPresent = true;
                }
                else
                {
                    AreAssociatedItemsPresent = false;
                }
            }

            LocateFileCmd = new RelayCommand(this.OnLocateFileCmd);
            // The command parameter is ignored.
            CopyReportToClipBoardCmd = new RelayCommand((object o) => CopyReportToClipboard());
            // Sorts in ascending numeric order, e.g. "-50", "10", "5" becomes -50, 5, 10. This
            // must come before DisplayHeuristicInformation, because bracketed scores such as "[5]"
            // no longer convert to integers.
            LpTestsTranslated.Sort((a, b) => Convert.ToInt32(a.Score).CompareTo(Convert.ToInt32(b.Score)));
            DisplayHeuristicInformation();
            UpdateIsoText();
            // IsItemFile, HasUnusedTests and the other flags change without notification, so the
            // displayed list is refreshed explicitly once everything is set.
            OnPropertyChanged("DisplayTests");
        }

        public bool IsItemFile { get; set; }
        public bool AreAssociatedItemsPresent { get; set; }

        void OnLocateFileCmd(object o)
        {
            try
            {
                // Any exception from showing the file is caught and ignored, so the command does
                // nothing on failure.
                FileSystem.ShowInExplorer(ThreatItem.FilePath, SystemView.Default);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a tab-separated plain-text report. Missing file or version information gives
        /// empty fields.
        /// </summary>
        void CopyReportToClipboard()
        {
            var sb = new StringBuilder();
            sb.AppendLine(ThreatItem.Name + " " + ItemType);
            sb.AppendLine();
            sb.AppendLine(RecommendationStr.Text + "\t" + RecommendationDetailsStr.Text);
            sb.AppendLine();

            // The file section, including reputation and tests, is written only for file items.
            if (IsItemFile)
            {
                var path = "";
                var companyName = "";
                var productName = "";
                var version = "";

                if (ThreatItem.FileInfo != null)
                {
                    path = ThreatItem.FileInfo.NativePath ?? "";

                    if (ThreatItem.FileInfo.Version != null)
                    {
                        companyName = ThreatItem.FileInfo.Version.CompanyName ?? "";
                        productName = ThreatItem.FileInfo.Version.ProductName ?? "";
                        version = ThreatItem.FileInfo.Version.Version ?? "";
                    }
                }

                sb.AppendLine(FileDetailsStr.Text);
                sb.AppendLine("\t" + PathStr.Text + "\t" + path);
                sb.AppendLine("\t" + VersionStr.Text + "\t" + CompanyStr.Text + " " + companyName);
                sb.AppendLine("\t\t" + ProductStr.Text + "\t" + productName);
                sb.AppendLine("\t\t" + VersionStr.Text + "\t" + version);
                sb.AppendLine("\t" + SHA256Str.Text + "\t" + ThreatItem.SHA256);
                sb.AppendLine("\t" + MD5Str.Text + "\t" + ThreatItem.MD5);
                sb.AppendLine();
                sb.AppendLine(FileReputationStr.Text + "\t" + ReputationDetailsStr.Text);
                sb.AppendLine();

                sb.AppendLine(FileScoreStr.Text + ThreatItem.Score.ToString());
                sb.AppendLine("\t" + TestStr.Text + "\t" + ResultStr.Text + "\t" + ScoreStr.Text + "\t" + InformationStr.Text);

                // Follows the current DisplayTests choice, so the report lists the rows visible in
                // the dialog, including any bracketed unused scores.
                foreach (var test in DisplayTests)
                {
                    // Information is quoted, so tabs or spaces inside it stay within one field.
                    sb.AppendLine("\t" + test.Test.Text + "\t" + test.Result.Text + "\t" + test.Score + "\t\"" + test.Information.Text + "\"");
                }
            }

            if (AreAssociatedItemsPresent)
            {
                sb.AppendLine(AssociatedItemsStr.Text);
                // Reached only when SideEffects was non-null and non-empty at construction.
                foreach (SmrSideEffect assocItem in ThreatItem.SideEffects)
                {
                    sb.AppendLine("\t" + assocItem.SideEffect + "\t" + assocItem.Target);
                }
            }

            SdClipboard.SetData(DataFormats.UnicodeText, sb.ToString());
        }
    }
}
