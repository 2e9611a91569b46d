/*
 * Presents one Tables.SmrLpFile row as an SmrItem. Status, type, name and score come from the row.
 * Hashes, path and id come from the base file info, which SetFileInfo loads from the database by
 * the row's file id. The constructor turns the row's status into a recommendation. FillInfoList
 * rebuilds the display rows from status, file details, reputation and, when no scores are listed
 * yet, the per-test scores, caching database lookups on the instance.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Help;
namespace Alvovio.Diag.Ui
{
	[Language.Localize]
	public class LpSmrItem : SmrItem
	{
        #region <<Properties>>
		/// <summary>
		/// Locating is only offered when AppUi reports the same machine; CanCopy follows the same
		/// rule, so copying is limited to that case too.
		/// </summary>
		public override bool CanLocate
		{
			get
			{
				return AppUi.Current.IsSameMachine();
			}
		}

		public override bool CanCopy
		{
			get
			{
				return this.CanLocate;
			}
		}

		public override long FileId
		{
			get
			{
				return base.FileInfo.UID;
			}
		}

		public override string FilePath
		{
			get
			{
				return base.FileInfo.NativePath;
			}
		}

		public override string MD5
		{
			get
			{
				return base.FileInfo.MD5;
			}
		}

        public override string Name
		{
			get
			{
				return this._SmrLpFile.FileName;
			}
		}

		public override string SHA256
		{
			get
			{
				return base.FileInfo.SHA256;
			}
		}

		public int Score
		{
			get
			{
				return this._SmrLpFile.Score;
			}
		}
		# endregion

        #region <<Public Methods>>
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LpSmrItem"/> class.
		/// </summary>
		/// <param name="smrLpFile">
		/// The smr lp file.
		/// </param>
		public LpSmrItem(Tables.SmrLpFile smrLpFile)
		{
			this._SmrLpFile = smrLpFile;
			base.Status = this._SmrLpFile.Status;
			base.Type = this._SmrLpFile.FileType.BuildLT();
			// Good, Submit and Remove map to the recommendations with the same names; any other
			// status becomes Investigate.
			switch (base.Status)
			{
			case Tables.SmrLpFileTbl.StatusType.Good:
				base.Recommend = SmrItem.RecommendType.Good;
				break;
			case Tables.SmrLpFileTbl.StatusType.Submit:
				base.Recommend = SmrItem.RecommendType.Submit;
				break;
			case Tables.SmrLpFileTbl.StatusType.Remove:
				base.Recommend = SmrItem.RecommendType.Remove;
				break;
			default:
				base.Recommend = SmrItem.RecommendType.Investigate;
				break;
			}
		}

		public LpSmrItem(Tables.SmrLpFile smrLpFile, bool isSelected) : this(smrLpFile)
		{
			base.IsSelected = isSelected;
		}

		protected override void SetFileInfo()
		{
			base.SetFileInfoFromDb(this._SmrLpFile.FileId);
		}

		protected override void SetSmrRep()
		{
			base.SetSmrRep(base.FileInfo.UID);
		}

		/// <summary>
		/// Clears and refills FileInfoList in a fixed order, using translations for the current app
		/// language.
		/// </summary>
		public override void FillInfoList()
		{
			string iso = App.Current.Iso;
			using (DbLang dbLang = App.Current.OpenDbLang(TranslationContext.Remediation))
			{
				base.FileInfoList.Clear();
				this.DisplayStatus(dbLang, iso);
				this.DisplayFileInfo(dbLang, iso);
				this.DisplayReputation(dbLang, iso);
				// DisplayTests appends to FileScoreList, which is not cleared here, so this check
				// keeps repeated calls from adding the scores twice.
				if (base.FileScoreList.Count == 0)
				{
					this.DisplayTests(dbLang, iso);
				}
			}
		}

		private string GetInfo()
		{
			if (string.IsNullOrEmpty(this._Info))
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				this.DisplaySideEffects(stringBuilder);
				this._Info = stringBuilder.ToString();
			}
			return this._Info;
		}

		/// <summary>
		/// A valid signature gives the only reputation line. Otherwise the reputation record is
		/// looked up once and kept in SmrRep. With no record a no-reputation line is shown; for any
		/// reputation other than Known, prevalence and first-seen date rows follow.
		/// </summary>
		private void DisplayReputation(DbLang dbLang, string iso)
		{
			string text = dbLang.Text("Reputation_LT", iso);
			if (base.FileInfo.SigStatus == SigStatusType.Valid)
			{
				base.AddToFileInfoList(new SmrItemInfo(text, dbLang.Text("FileValidSig_LT", iso)));
			}
			else
			{
				if (base.SmrRep == null)
				{
					base.SmrRep = Tables.SmrRep.Lookup(dbLang, base.FileInfo.UID);
				}
				if (base.SmrRep == null)
				{
					base.AddToFileInfoList(new SmrItemInfo(text, dbLang.Text("FileNoRep_LT", iso)));
				}
				else
				{
					base.AddToFileInfoList(new SmrItemInfo(text, dbLang.Text(Diag.Smr.SmrLpTest.ConvertRepType(base.SmrRep.Rep), App.Current.Iso)));
					if (base.SmrRep.Rep != Tables.SmrRepTbl.RepType.Known)
					{
						base.AddToFileInfoList(new SmrItemInfo(dbLang.Text("Prevalence_LT", iso), dbLang.Text(Diag.Smr.SmrLpTest.ConvertPrevalenceType(base.SmrRep.Prevalence), App.Current.Iso), true));
					}
					if (base.SmrRep.Rep != Tables.SmrRepTbl.RepType.Known)
					{
						base.AddToFileInfoList(new SmrItemInfo(dbLang.Text("FirstSeen_LT", iso), base.SmrRep.FirstSeen.ToShortDateString()));
					}
				}
			}
			// Added after the reputation rows in every branch.
			base.AddToFileInfoList(new SmrItemInfo(true));
		}

		/// <summary>
		/// Loads the file's test results once per instance. With no results nothing is added;
		/// otherwise a total score row is followed by one score entry per test.
		/// </summary>
		private void DisplayTests(DbLang dbLang, string iso)
		{
			if (this._LpTestList == null)
			{
				using (Framework.Db db = App.Current.Sdb.OpenDb())
				{
					this._LpTestList = Tables.SmrLpTest.LookupList(db, base.FileInfo.UID);
				}
			}
			if (this._LpTestList.Count > 0)
			{
				base.AddToFileInfoList(new SmrItemInfo(dbLang.Text("TotalScore_LT", iso), this._SmrLpFile.Score.ToString()));
				base.AddToFileInfoList(new SmrItemInfo(true));
				foreach (Tables.SmrLpTest smrLpTest in this._LpTestList)
				{
					base.FileScoreList.Add(new SmrItemScoreInfo(smrLpTest.Score, dbLang.Text(smrLpTest.Test), dbLang.Text(smrLpTest.Result), smrLpTest.Value));
				}
			}
		}

		private void DisplaySideEffects(System.Text.StringBuilder fileInfo)
		{
		}

		private void DisplaySideEffect(System.Text.StringBuilder fileInfo, SmrSideEffect smrSideEffect)
		{
			int num = 17;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			switch (smrSideEffect.Type)
			{
			case SideEffectType.BootRegVal:
				stringBuilder.Append("LpSmrBootRegVal_LT".Translate());
				break;
			case SideEffectType.BootRegKey:
				stringBuilder.Append("LpSmrBootRegKey_LT".Translate());
				break;
			case SideEffectType.BootRecord:
				stringBuilder.Append("LpSmrBootRecord_LT".Translate());
				break;
			default:
				stringBuilder.Append(smrSideEffect.Type.ToString());
				break;
			}
			for (int i = stringBuilder.Length; i < num; i++)
			{
				stringBuilder.Append(" ");
			}
			stringBuilder.Append(smrSideEffect.Target);
			fileInfo.AppendLine(stringBuilder.ToString());
		}
        #endregion

        # region <<Fields>>
		private string _Info;

		private const int Col0Size = 12;

		private const int TestCol0Size = 5;

		private const int TestCol1Size = 40;

		private const int TestCol2Size = 15;

		/// <summary>
		/// The row this item was built from; Name, Score, status and type all come from it.
		/// </summary>
		private Tables.SmrLpFile _SmrLpFile;

		/// <summary>
		/// Cached test results, null until DisplayTests first runs.
		/// </summary>
		private List<Tables.SmrLpTest> _LpTestList;
        # endregion

    }
}
