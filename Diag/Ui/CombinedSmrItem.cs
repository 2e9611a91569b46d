using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui
{
	/// <summary>
	/// One potential risk of a threat scan: a load-point file (SmrLpFileTbl) joined by file id with
	/// the SMR program row that names the same file (SmrFileTbl), or a program row alone when the
	/// program is not a file, or a program read back from an undo file.
	/// </summary>
	[Language.Localize]
	public class CombinedSmrItem : SmrItem
	{
		SmrLpFile _LpFile;
		SmrFile _SmrFile;
		List<Tables.SmrLpTest> _LpTests;

		/// <summary>The engine's program; set only for items of the scan run in this session or read from an undo file.</summary>
		public SmrProgram SmrProgram { get; set; }

		/// <summary>The score of the load-point tests; 0 when the item has no load-point row.</summary>
		public int LpScore { get { return _LpFile != null ? _LpFile.Score : 0; } }
		public int Score { get { return LpScore; } }

		/// <summary>The status the SMR engine gave the program (Unknown when there is no program).</summary>
		public SmrLpFileTbl.StatusType PeStatus
		{
			get
			{
				if (_SmrFile != null) return _SmrFile.Status;
				if (SmrProgram != null) return LpaData.GetProgramStatus(SmrProgram);
				return SmrLpFileTbl.StatusType.Unknown;
			}
		}

		public string SmrReason
		{
			get
			{
				if (_SmrFile != null) return _SmrFile.SmrReason;
				return SmrProgram != null ? SmrProgram.Reason.ToString() : string.Empty;
			}
		}

		/// <summary>The text id of the recommendation group: Bad, Investigate or Good.</summary>
		public string StatusText
		{
			get
			{
				switch (Status.ToRptStatus())
				{
					case SdRptTbl.StatusType.Error: return "Bad_LT";
					case SdRptTbl.StatusType.Warning: return "Investigate_LT";
					case SdRptTbl.StatusType.Ok: return "Good_LT";
					default: return "Unknown_LT";
				}
			}
		}

		public List<Tables.SmrLpTest> LpTests
		{
			get
			{
				if (_LpTests == null)
				{
					_LpTests = new List<Tables.SmrLpTest>();
					if (FileId != 0)
						using (Db db = App.Current.Sdb.OpenDb())
							_LpTests = Tables.SmrLpTest.LookupList(db, FileId);
				}
				return _LpTests;
			}
		}

		public override long FileId
		{
			get
			{
				if (_LpFile != null) return _LpFile.FileId;
				return _SmrFile != null ? _SmrFile.FileId : 0;
			}
		}

		public override string Name
		{
			get
			{
				if (_LpFile != null) return _LpFile.FileName;
				if (_SmrFile != null) return _SmrFile.Name;
				return Framework.Smr.GetFilenameOrRegistryName(SmrProgram.Target, SmrProgram.Type);
			}
		}

		public override string FilePath
		{
			get
			{
				if (FileId != 0 && FileInfo != null) return FileInfo.NativePath;
				if (_SmrFile != null) return _SmrFile.SmrTarget;
				return SmrProgram != null ? SmrProgram.Target : null;
			}
		}

		public override string MD5
		{
			get
			{
				if (FileId != 0 && FileInfo != null) return FileInfo.MD5;
				return _SmrFile != null ? _SmrFile.SmrMD5 : null;
			}
		}

		public override string SHA256
		{
			get
			{
				if (FileId != 0 && FileInfo != null) return FileInfo.SHA256;
				return _SmrFile != null ? _SmrFile.SmrSHA256 : null;
			}
		}

		/// <summary>Files can be located and copied only on the machine that was scanned.</summary>
		public override bool CanLocate { get { return (FileId != 0 || SmrProgram != null) && AppUi.Current.IsSameMachine(); } }
		public override bool CanCopy { get { return CanLocate; } }

		public CombinedSmrItem(SmrProgram program)
		{
			SmrProgram = program;
			Init(ToCombinedStatus(LpaData.GetProgramStatus(program), SmrLpFileTbl.StatusSourceType.None), program.Type);
		}

		CombinedSmrItem(SmrLpFile lpFile, SmrFile smrFile, SmrProgram program)
		{
			_LpFile = lpFile;
			_SmrFile = smrFile;
			SmrProgram = program;
			var status = lpFile != null ? ToCombinedStatus(lpFile.Status, lpFile.StatusSource) : SmrLpFileTbl.StatusType.Good;
			// With both rows the worse of the two verdicts counts.
			if (smrFile != null && (lpFile == null || CompareStatus(ToCombinedStatus(smrFile.Status, SmrLpFileTbl.StatusSourceType.None), status) < 0))
				status = ToCombinedStatus(smrFile.Status, SmrLpFileTbl.StatusSourceType.None);
			Init(status, lpFile != null ? lpFile.FileType : smrFile.SmrType);
		}

		void Init(SmrLpFileTbl.StatusType status, ProgramType type)
		{
			Status = status;
			Type = type.BuildLT();
			switch (Status)
			{
				case SmrLpFileTbl.StatusType.Bad: Recommend = RecommendType.Remove; break;
				case SmrLpFileTbl.StatusType.Good: Recommend = RecommendType.Good; break;
				default: Recommend = RecommendType.Investigate; break;
			}
		}

		/// <summary>
		/// Reduces a load-point or SMR status to the risk list's groups: Bad, Caution, GoodUnSigned
		/// (good but not by a valid certificate) and Good.
		/// </summary>
		static SmrLpFileTbl.StatusType ToCombinedStatus(SmrLpFileTbl.StatusType status, SmrLpFileTbl.StatusSourceType source)
		{
			switch (status)
			{
				case SmrLpFileTbl.StatusType.Good:
				case SmrLpFileTbl.StatusType.GoodUnSigned:
					return status;
				case SmrLpFileTbl.StatusType.SafeProb:
					return source == SmrLpFileTbl.StatusSourceType.Certificate || source == SmrLpFileTbl.StatusSourceType.None
						? SmrLpFileTbl.StatusType.Good : SmrLpFileTbl.StatusType.GoodUnSigned;
			}
			switch (status.ToRptStatus())
			{
				case SdRptTbl.StatusType.Error: return SmrLpFileTbl.StatusType.Bad;
				case SdRptTbl.StatusType.Ok: return SmrLpFileTbl.StatusType.Good;
				default: return SmrLpFileTbl.StatusType.Caution;
			}
		}

		/// <summary>
		/// Orders statuses by risk: below 0 when a is worse than b (error before warning before good
		/// before anything else).
		/// </summary>
		public static int CompareStatus(SmrLpFileTbl.StatusType a, SmrLpFileTbl.StatusType b)
		{
			return Rank(a).CompareTo(Rank(b));
		}

		static int Rank(SmrLpFileTbl.StatusType status)
		{
			switch (status.ToRptStatus())
			{
				case SdRptTbl.StatusType.Error: return 0;
				case SdRptTbl.StatusType.Warning: return 1;
				case SdRptTbl.StatusType.Ok: return 2;
				default: return 3;
			}
		}

		/// <summary>
		/// Every load-point file, each with the program row of the same file, then the program rows
		/// that name no load-point file. Programs of this session's scan are attached by file id or
		/// by type and target.
		/// </summary>
		public static List<CombinedSmrItem> LookupList(Db db)
		{
			var programs = new Dictionary<long, SmrFile>();
			var others = new List<SmrFile>();
			foreach (var smrFile in SmrFile.LookupList(db))
			{
				if (smrFile.FileId != 0 && !programs.ContainsKey(smrFile.FileId)) programs[smrFile.FileId] = smrFile;
				else others.Add(smrFile);
			}

			var scan = ThreatScan.Current;
			var list = new List<CombinedSmrItem>();
			foreach (var lpFile in SmrLpFile.LookupList(db))
			{
				SmrFile smrFile;
				if (programs.TryGetValue(lpFile.FileId, out smrFile)) programs.Remove(lpFile.FileId);
				SmrProgram program;
				scan.SmrProgramMap.TryGetValue(lpFile.FileId, out program);
				list.Add(new CombinedSmrItem(lpFile, smrFile, program));
			}
			others.AddRange(programs.Values);
			foreach (var smrFile in others)
			{
				SmrProgram program = null;
				if (smrFile.FileId != 0) scan.SmrProgramMap.TryGetValue(smrFile.FileId, out program);
				else if (smrFile.SmrTarget != null) scan.SmrNonFileProgramMap.TryGetValue(new KeyValuePair<ProgramType, string>(smrFile.SmrType, smrFile.SmrTarget), out program);
				list.Add(new CombinedSmrItem(null, smrFile, program));
			}
			return list;
		}

		/// <summary>
		/// The item as the threat scan's reputation look-up takes it (as ThreatScan builds it from a
		/// load-point row).
		/// </summary>
		public ThreatScan.Item ToThreatScanItem()
		{
			var item = new ThreatScan.Item(FileId, _LpFile != null ? _LpFile.FileType : ProgramType.CustomFile);
			item.NativePath = FilePath;
			item.Program = SmrProgram;
			item.LPScore = LpScore;
			item.LPStatus = _LpFile != null ? _LpFile.Status : SmrLpFileTbl.StatusType.Unknown;
			item.LPStatusSource = SmrLpFileTbl.StatusSourceType.None;
			item.sigStatus = FileInfo != null ? FileInfo.SigStatus : SigStatusType.Unknown;
			item.MD5 = MD5;
			item.SHA256 = SHA256;
			return item;
		}

		protected override void SetFileInfo()
		{
			if (FileId != 0) SetFileInfoFromDb(FileId);
		}

		protected override void SetSmrRep()
		{
			if (FileId != 0)
				SetSmrRep(FileId);
			else if (_SmrFile != null && !string.IsNullOrEmpty(_SmrFile.SmrMD5))
				using (Db db = App.Current.Sdb.OpenDb())
					SmrRep = SmrRep.Lookup(db, _SmrFile.SmrMD5);
		}

		protected override IEnumerable<SmrSideEffect> GetSideEffects()
		{
			if (_SmrFile != null)
				using (Db db = App.Current.Sdb.OpenDb())
					return SmrSideEffect.LookupList(db, _SmrFile.RowId);
			var ret = new List<SmrSideEffect>();
			if (SmrProgram != null)
				foreach (Framework.Win.SMR.SmrSideEffect se in SmrProgram.GetSideEffects())
					ret.Add(new SmrSideEffect(0, se.Target, se.Type.ToString()));
			return ret;
		}

		public override void FillInfoList()
		{
			string iso = App.Current.Iso;
			using (DbLang dbLang = App.Current.OpenDbLang(TranslationContext.Remediation))
			{
				FileInfoList.Clear();
				DisplayStatus(dbLang, iso);
				DisplayFileInfo(dbLang, iso);
				DisplayReputation(dbLang, iso);
			}
		}
	}
}
