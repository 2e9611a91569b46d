/*
 * Adapts one SmrProgram entry to the SmrItem shape the UI works with. The constructor derives a
 * recommendation from the program's status and decides whether the target can be located. Hash,
 * version and reputation data are pulled on demand by opening the program as a file target, and
 * each of these lookups catches exceptions and falls back to empty text, null or a skipped row.
 * GetInfo builds a cached plain-text report in a fixed order, status, file details, reputation,
 * then side effects, laid out as label and value columns.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;

using Draw = System.Drawing;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
	[Localize]
	public class SpeSmrItem : SmrItem
	{
		/// <summary>
		/// Cached report text; GetInfo rebuilds it only while it is null or empty.
		/// </summary>
		private string _Info;
		/// <summary>
		/// Width of the label column in the report rows.
		/// </summary>
		private const int Col0Size = 12;
		private bool _CanLocate;

		public SmrProgram SmrProgram { get; set; }

		public override string Name { get { return Framework.Smr.GetFilenameOrRegistryName( this.SmrProgram.Target, this.SmrProgram.Type ); } }
		/// <summary>
		/// Also false unless AppUi.Current.IsSameMachine() holds at the time of the call.
		/// </summary>
		public override bool CanLocate { get { return _CanLocate && AppUi.Current.IsSameMachine(); } }
		public override bool CanCopy { get { return CanLocate; } }
		public override long FileId { get { return 0; } }
		public override string FilePath { get { return SmrProgram.Target; } }

		public SpeSmrItem( SmrProgram smrProgram )
		{
			this.SmrProgram = smrProgram;
			this.Status = GetStatus();
			// Trusted maps to Good and ShouldBeRemoved to Remove; any other status asks for
			// investigation.
			switch (Status)
			{
				case SmrLpFileTbl.StatusType.Trusted:
					Recommend = RecommendType.Good;
					break;
				case SmrLpFileTbl.StatusType.ShouldBeRemoved:
					Recommend = RecommendType.Remove;
					break;

				default:
					Recommend = RecommendType.Investigate;
					break;
			}

			Type = Framework.Smr.Convert( this.SmrProgram.Type );

			// These three types return early with _CanLocate false; every other type gets true.
			switch (SmrProgram.Type)
			{
				case ProgramType.Debugger:
				case ProgramType.TaskLink:
				case ProgramType.Plugin:
					_CanLocate = false;
					return;
			}

			_CanLocate = true;
		}

		/// <summary>
		/// Replaces the constructor's decision; CanLocate still also requires the same-machine
		/// check.
		/// </summary>
		public void SetCanLocate( bool canLocate ) { _CanLocate = canLocate; }

		/// <summary>
		/// Each read recomputes the hash by reopening the target; nothing is cached.
		/// </summary>
		public override string SHA256 { get { return ConvertHash( Alvovio.Diag.Framework.Win.SMR.HashAlgorithm.Sha256 ); } }
		public override string MD5 { get { return ConvertHash( Alvovio.Diag.Framework.Win.SMR.HashAlgorithm.Md5 ); } }

		/// <summary>
		/// Opens the target only for the length of the hash and disposes it afterwards; any failure
		/// yields an empty string.
		/// </summary>
		private string ConvertHash( HashAlgorithm hashAlgo )
		{
			try
			{
				using (SmrFileTarget file = SmrProgram.AsFileTarget())
				{
					return SpeSmrItem.ConvertHash( hashAlgo, file );
				}
			}
			catch (Exception)
			{ }
			return string.Empty;
		}

		public Microsoft.Win32.SafeHandles.SafeFileHandle GetFileHandle()
		{
			try
			{
				using (SmrFileTarget file = SmrProgram.AsFileTarget())
				{
					// ownsHandle is true, so disposing the returned SafeFileHandle closes the
					// handle; on any failure null is returned.
					return new Microsoft.Win32.SafeHandles.SafeFileHandle( file.GetFileHandle(), true );
				}
			}
			catch (Exception)
			{ }
			return null;
		}

		public static string ConvertHash( Alvovio.Diag.Framework.Win.SMR.HashAlgorithm hashAlgo, SmrFileTarget file )
		{
			try
			{
				// BitConverter yields dash-separated hex pairs such as "AB-01-FF"; removing the
				// dashes gives "AB01FF".
				return BitConverter.ToString( file.GetFileHash( hashAlgo ) ).Replace( "-", "" );
			}
			catch (Exception)
			{ }
			return string.Empty;
		}
		public static string ConvertSmrReason( SmrReason reason )
		{
			switch (reason)
			{
				case SmrReason.ContentModified:		return "SpeSmrItem_Content_LT".Translate();
				case SmrReason.External:			return "SpeSmrItem_External_LT".Translate();
				case SmrReason.Hidden:				return "SpeSmrItem_Hidden_LT".Translate();
				case SmrReason.KnownBadByTargetName:return "SpeSmrItem_TargetName_LT".Translate();
				case SmrReason.NotSuspicious:		return "SpeSmrItem_Notsuspicous_LT".Translate();
				case SmrReason.ReputationHidden:	return "SpeSmrItem_TargetsReputation_LT".Translate();
				case SmrReason.SignatureVerified:	return "SpeSmrItem_TargetIsSigned_LT".Translate();
				case SmrReason.Unknown:				return "SpeSmrItem_Unsure_LT".Translate();
				// Reasons without their own key fall back to a formatted message carrying the enum
				// name.
				default:					return LtStringEx.Translate( LtString.Format( "SpeSmrItem_ReasonUnknown_LT", reason.ToString() ) );
			}
		}

		private SmrLpFileTbl.StatusType GetStatus()
		{
			return Smr.LpaData.GetProgramStatus( SmrProgram );
		}

		/// <summary>
		/// Clears and refills FileInfoList on each call, sharing one language database handle
		/// across the three sections.
		/// </summary>
		public override void FillInfoList()
		{
			string iso = App.Current.Iso;
			using (DbLang content = App.Current.OpenDbLang())
			{
				FileInfoList.Clear();
				DisplayStatus( content, iso );
				DisplayFileInfo( content, iso );
				DisplayReputation( content, iso );
			}
		}

		[SecurityPermissionAttribute( SecurityAction.Demand, UnmanagedCode = true )]
		protected override void SetFileInfo()
		{
			// SHA256 and MD5 each open the target separately, and SetVersion opens it once more,
			// so building this touches the file up to three times.
			FileInfoTester info = new FileInfoTester();
			info.NativePathSet = FilePath;
			info.SHA256Set = SHA256;
			info.MD5Set = MD5;
			SetVersion( info );
			info.SigStatusSet = SigStatusType.Loading;
			this.FileInfo = info;
		}

		[SecurityPermissionAttribute( SecurityAction.LinkDemand, UnmanagedCode = true )]
		private void SetVersion( FileInfoTester fileInfo )
		{
			// Network connection entries are skipped; for other types a failure leaves the version
			// unset.
			if (this.SmrProgram.Type != ProgramType.NetworkConnection)
			{
				try
				{
					using (SmrFileTarget file = SmrProgram.AsFileTarget())
					{
						FileVersionInfo fillFileVersion = FileVersionInfo.GetVersionInfo( file.FileSystemPath );
						fileInfo.VersionSet( fillFileVersion.CompanyName, fillFileVersion.ProductName, fillFileVersion.FileVersion );
					}
				}
				catch (Exception)
				{ }
			}
		}
		protected override void SetSmrRep()
		{
			if (this.SmrProgram.Type != ProgramType.NetworkConnection)
			{
				try
				{
					using (SmrFileTarget file = SmrProgram.AsFileTarget())
					{
						// SmrRep is assigned only when the target opens and its reputation is
						// read; otherwise it keeps its earlier value.
						if (file != null)
						{
							SmrReputation rep = file.GetReputationInformation();
							// The numeric reputation and prevalence band are turned into display
							// values through Smr.SmrFileRep, with id 0.
							this.SmrRep = new SmrRep( 0, Smr.SmrFileRep.Reputation( rep.Reputation, rep.FirstSeen ), rep.FirstSeen, Smr.SmrFileRep.Prevelance( rep.PrevalenceBand ), rep.Reputation );
						}
					}
				}
				catch (Exception)
				{ }
			}
		}
		private string GetInfo()
		{
			if (string.IsNullOrEmpty( _Info ))
			{
				StringBuilder str = new StringBuilder();
				string iso = App.Current.Iso;
				using (DbLang content = App.Current.OpenDbLang())
				{
					DisplayStatus( str, content, iso );
					DisplayFileInfo( str, content, iso );
					DisplayReputation( str, content, iso );
					DisplaySideEffects( str );
				}

				_Info = str.ToString();
			}
			return _Info;
		}

		private void DisplayStatus( StringBuilder str, DbLang dbLang, string iso )
		{
			// Each row pairs a Col0Size-wide translated label with a value; the recommendation row
			// is written only when it has text.
			CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Status_LT", iso ) ), new SmrCol( StatusStr.Text, true ) );
			if (!string.IsNullOrEmpty( RecommendStr.Text ))
			{
				CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Recommend_LT", iso ) ), new SmrCol( RecommendStr.Text, true ) );
			}
			CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Reason_LT", iso ) ), new SmrCol( ConvertSmrReason( SmrProgram.Reason ), true ) );
			str.AppendLine( "" );
			CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Type_LT", iso ) ), new SmrCol( Type.ToString(), true ) );
			str.AppendLine( "" );
		}

		private void DisplayFileInfo( StringBuilder str, DbLang dbLang, string iso )
		{
			// The target row is always written; the hash and version rows need the file to open,
			// and a failure there leaves them out.
			CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Target_LT", iso ) ), new SmrCol( this.SmrProgram.Target, true ) );
			try
			{
				using (SmrFileTarget file = SmrProgram.AsFileTarget())
				{
					CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "SHA256_LT", iso ) ), new SmrCol( this.SHA256, true ) );
					CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "MD5_LT", iso ) ), new SmrCol( this.MD5, true ) );
					str.AppendLine( "" );

					// Caught separately so a version lookup failure keeps the hash rows already
					// written and the trailing blank line is still added.
					try
					{
						if (file != null)
						{
							System.Diagnostics.FileVersionInfo fillFileVersion = FileVersionInfo.GetVersionInfo( file.FileSystemPath );
							if (fillFileVersion != null)
							{
								CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Company_LT", iso ) ), new SmrCol( fillFileVersion.CompanyName, true ) );
								CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Product_LT", iso ) ), new SmrCol( fillFileVersion.ProductName, true ) );
								CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Version_LT", iso ) ), new SmrCol( fillFileVersion.FileVersion, true ) );
							}
						}
					}
					catch (Exception)
					{ }
				}
			}
			catch (Exception)
			{ }
			str.AppendLine( "" );
		}

		private void DisplayReputation( StringBuilder str, DbLang dbLang, string iso )
		{
			if (this.SmrProgram.Type != ProgramType.NetworkConnection)
			{
				SmrReputation rep = null;
				try
				{
					using (SmrFileTarget file = SmrProgram.AsFileTarget())
					{
						rep = file.GetReputationInformation();
						// A FirstSeen in the year 1601 selects the no-reputation line instead of
						// the three detail rows.
						if (rep.FirstSeen.Year == 1601)
						{
							str.AppendLine( dbLang.Text( "FileNoRep_LT", iso ) );
						}
						else
						{
							CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Reputation_LT", iso ) ), new SmrCol( Reputation( rep.Reputation ), true ) );
							CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "Prevalence_LT", iso ) ), new SmrCol( dbLang.Text( Prevalence( rep.PrevalenceBand ), iso ), true ) );
							CreateCols( str, new SmrCol( Col0Size, dbLang.Text( "FirstSeen_LT", iso ) ), new SmrCol( rep.FirstSeen.ToString(), true ) );
						}
						str.AppendLine( "" );
					}
				}
				catch (Exception)
				{ }
			}
		}

		private string Prevalence( uint prevalence )
		{
			// Bands below 71 map to the few-users key, so 70 is few and 71 is many; the caller
			// translates the returned key.
			if (prevalence < 71)
			{
				return "FewUsersHaveFile_LT";
			}

			return "ManyUsersHaveFile_LT";
		}

		private string Reputation( int rep )
		{
			// From the top: 75 and up trusted, 8 to 74 trustworthy, -14 to 7 not enough
			// information, -19 to -15 some untrustworthy, -20 and below many untrustworthy. A
			// language key is returned.
			if (rep >= 75)
			{
				return "RepAlvovioTrusted_LT";
			}
			if (rep >= 8)
			{
				return "RepTrustworthy_LT";
			}
			if (rep > -15)
			{
				return "RepNotEnoughInfo_LT";
			}
			if (rep > -20)
			{
				return "RepSomeUntrustworthy_LT";
			}
			return "RepManyUntrustworthy_LT";
		}

		protected override IEnumerable<Alvovio.Diag.Tables.SmrSideEffect> GetSideEffects()
		{
			// Copies each framework side effect into the table type with id 0 and the enum name of
			// its type as text.
			List<Alvovio.Diag.Tables.SmrSideEffect> ret = new List<Alvovio.Diag.Tables.SmrSideEffect>();
			foreach (Alvovio.Diag.Framework.Win.SMR.SmrSideEffect se in SmrProgram.GetSideEffects())
			{
				ret.Add( new Alvovio.Diag.Tables.SmrSideEffect( 0, se.Target, se.Type.ToString() ) );
			}

			return ret;
		}

		private void DisplaySideEffects( StringBuilder str )
		{
			// A heading and a blank line, then one row per side effect.
			str.AppendLine("SpeSmrItem_SideEffects_LT".Translate() + Environment.NewLine);
			foreach (Alvovio.Diag.Framework.Win.SMR.SmrSideEffect se in SmrProgram.GetSideEffects())
			{
				DisplaySideEffect( str, se );
			}
		}

		private void DisplaySideEffect( StringBuilder str, Alvovio.Diag.Framework.Win.SMR.SmrSideEffect smrSideEffect )
		{
			const int col0Size = 17;
			string type;
			// Three types get translated labels; any other type shows its enum name, in a 17-wide
			// label column.
			switch (smrSideEffect.Type)
			{
				case SideEffectType.BootRecord:			type = "SpeSmrItem_BootRecord_LT".Translate();		break;
				case SideEffectType.RegistryKey:		type = "SpeSmrItem_RegistryKey_LT".Translate();		break;
				case SideEffectType.RegistryValue:		type = "SpeSmrItem_RegistryValue_LT".Translate();	break;
				default:								type = smrSideEffect.Type.ToString();				break;
			}
			CreateCols( str, new SmrCol( col0Size, type ), new SmrCol( smrSideEffect.Target, true ) ); ;
		}
	}
}
