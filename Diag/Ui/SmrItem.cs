/*
 * Display models for SMR scan items. SmrCol describes one text column, SmrItemInfo one field and
 * value row of the details pane, and SmrItemScoreInfo one score line. The abstract SmrItem keeps a
 * status and a recommendation and derives their localized strings whenever either is set. It loads
 * FileInfo and SmrRep lazily through abstract hooks that subclasses implement. A subclass's
 * FillInfoList fills FileInfoList by calling DisplayStatus, DisplayFileInfo and DisplayReputation,
 * and every row passes through AddToFileInfoList, which drops rows with empty values. CreateCols
 * and CreateCol lay out fixed-width text columns in a StringBuilder.
 */
using Alvovio.Diag.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Os;
using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui {
    /// <summary>
    /// A Size of 0 means the text is written as is, with no padding or cutting. AppendOnEmpty lets
    /// CreateCols write the column even when its text is empty.
    /// </summary>
    public class SmrCol {
        public int Size { get; set; }
        public string Text { get; set; }
        public bool AppendOnEmpty { get; set; }
        public bool AddNewLine { get; set; }
        public SmrCol() {
            this.AppendOnEmpty = false;
            this.AddNewLine = false;
        }
        public SmrCol(string text)
            : this() {
            this.Text = text;
        }
        public SmrCol(int size, string text)
            : this(text) {
            this.Size = size;
        }
        /// <summary>
        /// Goes through the (text, addNewLine) constructor and then sets Size.
        /// </summary>
        public SmrCol(int size, string text, bool addNewLine)
            : this(text, addNewLine) {
            this.Size = size;
        }
        public SmrCol(string text, bool addNewLine)
            : this(text) {
            this.AddNewLine = addNewLine;
        }
    }

    [Language.Localize]
    // Class to display File Info and Properties for right side of screen
    public class SmrItemInfo : NotifyPropertyChanged {
        public LtString Field { get; set; }
        public LtString Value { get; set; }
        public bool AppendOnEmpty { get; set; }
        /// <summary>
        /// Field and Value start as empty LtStrings, so AddToFileInfoList can read Value.Text from
        /// rows built with this constructor or the bool constructor.
        /// </summary>
        public SmrItemInfo() {
            this.AppendOnEmpty = false;
            this.Field = (LtString)string.Empty;
            this.Value = (LtString)string.Empty;
        }
        /// <summary>
        /// Passing true gives a blank row that AddToFileInfoList always keeps; the Display methods
        /// use it as a separator.
        /// </summary>
        public SmrItemInfo(bool appendOnEmpty)
            : this() {
            AppendOnEmpty = appendOnEmpty;
        }
        public SmrItemInfo(LtString field, LtString value)
            : this() {
            this.Field = field;
            this.Value = value;
        }
        public SmrItemInfo(string field, string value, bool appendOnEmpty) : this((LtString) field, (LtString) value) {
            this.AppendOnEmpty = appendOnEmpty;
        }
    }

    // Class used to display SMR_Score info on Expanded Info Screen
    public class SmrItemScoreInfo {
        public int Score { get; set; }
        public string Test { get; set; }
        public string Result { get; set; }
        public string Info { get; set; }
        public SmrItemScoreInfo() {
            ;
        }
        public SmrItemScoreInfo(int score, string test, string result, string info) {
            this.Score = score;
            this.Test = test;
            this.Result = result;
            this.Info = info;
        }
    }

    [Language.Localize]
    public abstract class SmrItem : NotifyPropertyChanged {
        public abstract bool CanLocate { get; }
        public abstract bool CanCopy { get; }

        private SmrLpFileTbl.StatusType _Status;
        public LtString StatusStr { get; private set; }
        /// <summary>
        /// Each set recomputes StatusStr through ConvertStatusType, so the status and its text stay
        /// in step.
        /// </summary>
        public SmrLpFileTbl.StatusType Status {
            get {
                return _Status;
            }
            set {
                _Status = value;
                this.StatusStr = (LtString) ConvertStatusType(this.Status);
            }
        }

        public enum RecommendType { Remove, Investigate, Good, Submit };
        private RecommendType _Recommend;
        /// <summary>
        /// Good gives an empty RecommendStr. Any other value gives the enum name passed through
        /// Language.AppendLT; for example, Remove is shown through that localized key.
        /// </summary>
        public RecommendType Recommend {
            get {
                return _Recommend;
            }
            set {
                _Recommend = value;
                this.RecommendStr = (LtString)(_Recommend == RecommendType.Good ? string.Empty : Language.AppendLT(Recommend.ToString()));
            }
        }
        public LtString RecommendStr { get; private set; }

        public LtString Type { get; set; }

        private bool _IsSelected;
        /// <summary>
        /// Raises the change notification on every set, even when the value does not change.
        /// </summary>
        public bool IsSelected {
            get {
                return _IsSelected;
            }
            set {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private IFileInfo _FileInfo;
        public IEnumerable<SmrSideEffect> SideEffects { get { return GetSideEffects(); } }
        protected abstract void SetFileInfo();


        /// <summary>
        /// On the first read with no value it calls SetFileInfo, which is expected to assign
        /// through this setter. If the hook leaves the value null, every later read calls the hook
        /// again.
        /// </summary>
        public IFileInfo FileInfo {
            get {
                if (_FileInfo == null) {
                    SetFileInfo();
                }
                return _FileInfo;
                }
                set {
                _FileInfo = value;
            }
        }
        private SmrRep _SmrRep;
        protected abstract void SetSmrRep();

        /// <summary>
        /// Loads lazily in the same way as FileInfo, through the abstract SetSmrRep hook.
        /// </summary>
        public SmrRep SmrRep {
            get {
                if (_SmrRep == null) {
                    this.SetSmrRep();
                }
                return _SmrRep;
            }
            set {
                _SmrRep = value;
            }
        }

        public List<SmrItemScoreInfo> FileScoreList { get; private set; }
        public List<SmrItemInfo> FileInfoList { get; private set; }

        public bool IsCopied { get; set; }

        public abstract long FileId { get; }
        public abstract string FilePath { get; }
        public abstract string MD5 { get; }
        public abstract string SHA256 { get; }
        public abstract string Name { get; }

        public SmrItem() {
            this.IsSelected = false;
            this.FileInfoList = new List<SmrItemInfo>();
            this.FileScoreList = new List<SmrItemScoreInfo>();
        }
        public abstract void FillInfoList();

        protected virtual IEnumerable<SmrSideEffect> GetSideEffects() {
            return new SmrSideEffect[0];
        }

        /// <summary>
        /// Looks up the reputation by file id on its own connection. Unlike SetFileInfoFromDb, an
        /// exception here reaches the caller.
        /// </summary>
        protected void SetSmrRep(long fileId) {
            using (Db db = App.Current.Sdb.OpenDb()) {
                this.SmrRep = SmrRep.Lookup(db, fileId);
            }
        }

        /// <summary>
        /// An exception from the lookup is caught and leaves FileInfo unchanged, so a null FileInfo
        /// makes the next read try SetFileInfo again.
        /// </summary>
        protected void SetFileInfoFromDb(long fileId) {
            using (Db db = App.Current.Sdb.OpenDb()) {
                try {
                    this.FileInfo = Os.FileInfo.Lookup(db, fileId);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Unknown maps to "Investigate_LT". Every other status maps to its enum name passed
        /// through Language.AppendLT.
        /// </summary>
        public static string ConvertStatusType(SmrLpFileTbl.StatusType status) {
            if (status == SmrLpFileTbl.StatusType.Unknown) {
                return "Investigate_LT";
            }
            return Language.AppendLT(status.ToString());
        }
        #region "Display Info

        /// <summary>
        /// Adds the status, recommendation and type rows, then a blank separator. With Good the
        /// recommendation value is empty, so that row is dropped.
        /// </summary>
        protected void DisplayStatus(DbLang dbLang, string iso) {
            this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Status_LT", iso), this.StatusStr));
            this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Recommend_LT", iso), RecommendStr));
            this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Type_LT", iso), (LtString)this.Type.ToString()));
            this.AddToFileInfoList(new SmrItemInfo(true)); // empty string
        }

        /// <summary>
        /// Reading FileInfo here may trigger the lazy load. The company, product and version rows
        /// are added only when version data exists, and a blank separator comes before them. Rows
        /// with empty values, such as a missing company name, are dropped.
        /// </summary>
        protected void DisplayFileInfo(DbLang dbLang, string iso) {
            if ((this.FileInfo != null)) {
                this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("File_LT", iso), (LtString)FileInfo.NativePath));
                this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("SHA256_LT", iso), (LtString)FileInfo.SHA256));
                this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("MD5_LT", iso), (LtString)FileInfo.MD5));
                if ((FileInfo.Version != null)) {
                    this.AddToFileInfoList(new SmrItemInfo(true));
                    this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Company_LT", iso), (LtString)FileInfo.Version.CompanyName));
                    this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Product_LT", iso), (LtString)FileInfo.Version.ProductName));
                    this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("Version_LT", iso), (LtString)FileInfo.Version.Version));
                }
                this.AddToFileInfoList(new SmrItemInfo(true)); // empty string
            }
        }

        /// <summary>
        /// Adds rows in order of priority. A valid signature gives a single valid-signature row.
        /// Failing that, a reputation record gives its reputation text, and, when Rep is not True,
        /// prevalence (kept even when empty) and the first-seen date. With neither, a no-reputation
        /// row is added, except for the two browser program types. All branches end with a
        /// separator.
        /// </summary>
        protected void DisplayReputation(DbLang dbLang, string iso) {
            var reputationField = dbLang.Text("Reputation_LT", iso);
            if ((this.FileInfo != null)) {
                if (FileInfo.SigStatus == SigStatusType.Valid) {
                    this.AddToFileInfoList(new SmrItemInfo((LtString)reputationField, (LtString)dbLang.Text("FileValidSig_LT", iso)));
                } else if ((this.SmrRep != null)) {
                    this.AddToFileInfoList(new SmrItemInfo((LtString)reputationField, (LtString)dbLang.Text(Alvovio.Diag.Smr.SmrLpTest.ConvertRepType(this.SmrRep.Rep), App.Current.Iso)));
                    if (!(SmrRep.Rep == SmrRepTbl.RepType.True)) {
                        this.AddToFileInfoList(new SmrItemInfo(dbLang.Text("Prevalence_LT", iso), dbLang.Text(Alvovio.Diag.Smr.SmrLpTest.ConvertPrevalenceType(this.SmrRep.Prevalence), App.Current.Iso), true));
                    }
                    if (!(SmrRep.Rep == SmrRepTbl.RepType.True)) {
                        this.AddToFileInfoList(new SmrItemInfo((LtString)dbLang.Text("FirstSeen_LT", iso), (LtString)this.SmrRep.FirstSeen.ToShortDateString()));
                    }
                } else if ((!this.Type.Id.Equals(Alvovio.Diag.Framework.LtString.Format(ProgramType.MpsBrowserHostProperty)) && !this.Type.Id.Equals(Alvovio.Diag.Framework.LtString.Format(ProgramType.MpsBrowserBHO)))) {
                    this.AddToFileInfoList(new SmrItemInfo((LtString)reputationField, (LtString)dbLang.Text("FileNoRep_LT", iso)));
                }
                this.AddToFileInfoList(new SmrItemInfo(true)); // empty string
            }
        }

        /// <summary>
        /// A row is kept when AppendOnEmpty is true or its value text is non-empty. For example, a
        /// SHA256 row with an empty hash is dropped, while a blank separator row is kept.
        /// </summary>
        protected void AddToFileInfoList(SmrItemInfo smrItemFileInfo) {
            var toAdd = smrItemFileInfo.AppendOnEmpty;
            if (!(toAdd == true)) {
                if (!string.IsNullOrEmpty(smrItemFileInfo.Value.Text)) {
                    toAdd = true;
                }
            }
            if (toAdd == true) {
                FileInfoList.Add(smrItemFileInfo);
            }
        }
        /// <summary>
        /// Stops at the first column whose text is empty and whose AppendOnEmpty is false. Columns
        /// after it are not written, even when they have text.
        /// </summary>
        protected void CreateCols(StringBuilder str, params SmrCol[] list) {
            foreach (var col in list) {
                if ((col.AppendOnEmpty == false && string.IsNullOrEmpty(col.Text))) {
                    return;
                }
                CreateCol(str, col);
            }
        }

        /// <summary>
        /// When Size is above zero, the output is Size characters wide. Text longer than Size-1 is
        /// cut to Size-1 characters and followed by one space; shorter text is padded with spaces.
        /// With Size 12: "Notepad" (7 characters) gets 5 spaces, while text of 12 or more
        /// characters becomes 11 characters plus a space.
        /// </summary>
        private void CreateCol(StringBuilder str, SmrCol smrCol) {
            if (smrCol.Size == 0) {
                str.Append(smrCol.Text);
                if (smrCol.AddNewLine)
                    str.AppendLine("");
                return;
            }
            if (smrCol.Text.Length > (smrCol.Size - 1)) {
                str.Append(smrCol.Text, 0, (smrCol.Size - 1));
                str.Append(" ");
            } else {
                str.Append(smrCol.Text);
            }

            if (smrCol.Text.Length < (smrCol.Size)) {
                for (int count = smrCol.Text.Length; count < smrCol.Size; count++) {
                    str.Append(" ");
                }
            }

            if (smrCol.AddNewLine)
                str.AppendLine("");
        }
        /// <summary>
        /// Writes colSize spaces before the text, and never cuts or pads the text itself.
        /// </summary>
        protected void InsertColBefore(StringBuilder str, int colSize, string txt) {
            for (int col = 0; col < colSize; col++) {
                str.Append(" ");
            }
            str.Append(txt);
        }

        #endregion
    }

}
