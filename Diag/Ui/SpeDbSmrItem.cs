/*
 * An SmrItem whose data comes from a stored SmrFile record rather than from a live scan. The
 * constructor takes the status and type from the record and derives the recommendation. FileInfo
 * is rebuilt from the stored path, hashes and version fields, the reputation is looked up by the
 * stored MD5, and side effects by the record's row id. Locating and copying the file are only
 * allowed on the same machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui {
    [Language.Localize]
    public class SpeDbSmrItem : SmrItem {

        private const int Col0Size = 12;
        private SmrFile _SmrFile;

        /// <summary>
        /// Checked on each read through AppUi; CanCopy returns the same value.
        /// </summary>
        public override bool CanLocate {
            get {
                return AppUi.Current.IsSameMachine();
            }
        }
        public override bool CanCopy {
            get {
                return this.CanLocate;
            }
        }

        public override long FileId {
            get { return _SmrFile.FileId; }
        }

        public override string FilePath {
            get { return this._SmrFile.SmrTarget; }
        }

        public override string MD5 {
            get { return this._SmrFile.SmrMD5; }
        }

        public override string Name {
            get { return this._SmrFile.Name; }
        }

        public override string SHA256 {
            get { return this._SmrFile.SmrSHA256; }
        }

        /// <summary>
        /// OK maps to Good and Notrust to Remove. Every other status, including Unknown, maps to
        /// Investigate.
        /// </summary>
        public SpeDbSmrItem(SmrFile smrFile) {
            this._SmrFile = smrFile;
            this.Status = _SmrFile.Status;
            this.Type = (LtString)_SmrFile.SmrType.BuildLT();

            switch (_SmrFile.Status) {
                case SmrLpFileTbl.StatusType.OK:
                    this.Recommend = RecommendType.Good;
                    break;
                case SmrLpFileTbl.StatusType.Notrust:
                    this.Recommend = RecommendType.Remove;
                    break;
                default:
                    this.Recommend = RecommendType.Investigate;
                    break;
            }

        }

        /// <summary>
        /// Clears the list before rebuilding it, so repeated calls do not duplicate rows. The three
        /// sections share one language connection and are added in this order.
        /// </summary>
        public override void FillInfoList() {
            var iso = App.Current.Iso;
            using (var dbLang = App.Current.OpenDbLang()) {
                this.FileInfoList.Clear();

                base.DisplayStatus(dbLang, iso);
                base.DisplayFileInfo(dbLang, iso);
                base.DisplayReputation(dbLang, iso);
            }
        }

        /// <summary>
        /// Builds the file info from the stored fields, not from the disk. The signature status is
        /// Unchecked, so DisplayReputation never takes its valid-signature branch for these items.
        /// </summary>
        protected override void SetFileInfo() {
            var fileInfo = new FileInfoTester();
            fileInfo.NativePathSet = this._SmrFile.SmrTarget;
            fileInfo.SHA256Set = this._SmrFile.SmrSHA256;
            fileInfo.MD5Set = this._SmrFile.SmrMD5;
            fileInfo.VersionSet(this._SmrFile.FileCompany, this._SmrFile.FileProduct, this._SmrFile.FileVersion);
            fileInfo.SigStatusSet = Framework.SigStatusType.Unchecked;
            FileInfo = fileInfo;
        }
        /// <summary>
        /// An exception from the lookup is caught and leaves SmrRep null, so a later read calls
        /// this method again.
        /// </summary>
        protected override void SetSmrRep() {
            using (Db db = App.Current.Sdb.OpenDb()) {
                try {
                    SmrRep = SmrRep.Lookup(db, _SmrFile.SmrMD5);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Looks up side effects by the stored row id; a NullReferenceException yields an empty
        /// array.
        /// </summary>
        protected override IEnumerable<SmrSideEffect> GetSideEffects() {
            using (Db db = App.Current.Sdb.OpenDb()) {
                try {
                    return SmrSideEffect.LookupList(db, _SmrFile.RowId);
                } catch (NullReferenceException) {
                    return new SmrSideEffect[0];
                }
            }
        }

    }
}
