/*
 * Holds the PsReport objects stored for one product, merges newly produced reports into matching
 * entries, and sends score pings while recording a POScore row. Load reads SdPsRpt rows through
 * the DbFile given to the constructor, or by default the Sdb from Globals.UserSdb.Current. It
 * restores each stored PsRptInfo and tags its report with that same DbFile. Merge only updates
 * reports already in the list. Both ping methods open App.Current.Sdb rather than the list's own
 * DbFile.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Pings;
using Alvovio.Diag.Reporting;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Stored form of a PsReporter: its report plus both sequence ids. Rpt.WriteRptInfo writes it,
	/// and PsReports.Load reads it back through SdVarClass.
	/// </summary>
	public class PsRptInfo : RptInfoBase
	{
		// fields
		public PsReport PsRpt { get; set; }
		public int SequenceId { get; set; }
		public int ParentSequenceId { get; set; }

		// constructors
		public PsRptInfo() { }

		/// <summary>
		/// Copies the report and both sequence ids from the reporter, which must not be null.
		/// </summary>
		public PsRptInfo(PsReporter reporter)
		{
			PsRpt = reporter.PsReport;
			SequenceId = reporter.ReportSequenceId;
			ParentSequenceId = reporter.ParentSequenceId;
		}
	}

	public class PsReports : List<PsReport>
	{
		private readonly DbFile _DbFile;

		public PsReports()
		{
			_DbFile = Globals.UserSdb.Current.Sdb;
		}

		public PsReports(DbFile dbFile)
		{
			_DbFile = dbFile;
		}

		/// <summary>
		/// Replaces the list contents with the reports stored for the product and returns this list
		/// so calls can chain. If reading throws, the catch leaves the list empty rather than
		/// partly filled.
		/// </summary>
		public PsReports Load(string product_short_name)
		{
			using (var db = _DbFile.OpenDb())
			{
				// Clearing first means a reload never keeps entries from an earlier call, even
				// when no rows are found.
				Clear();

				try
				{
					var sdPs1 = SdPsRpt.LookupList(db, product_short_name);
					if (sdPs1 != null)
					{
						foreach (var sdPsRpt in sdPs1)
						{
							// Each report row points to its stored PsRptInfo by RptInfoRowId. Rows
							// whose info or report cannot be restored are skipped.
							var psInfo = SdVarClass.Lookup<PsRptInfo>(db,
								sdPsRpt.RptInfoRowId,
								App.Current.ExecutionDir, false);

							if (psInfo != null && psInfo.PsRpt != null)
							{
								// Every report in the list is given the DbFile the list was loaded
								// from.
								psInfo.PsRpt.DbFile = _DbFile;
								Add(psInfo.PsRpt);
							}
						}
					}
				}
				catch
				{
					Clear();
				}
			}
			return this;
		}

		/// <summary>
		/// Folds psReport into the matching report already in the list. Nothing happens when
		/// psReport has no mergeable content or has no match, and no entry is ever added.
		/// </summary>
		public void Merge(PsReport psReport)
		{
			if (!psReport.HasMergeableContent)
			{
				return;
			}
			var presentPsReport = FindReport(psReport);
			if( presentPsReport == null)
			{
				return;
			}
			presentPsReport.Merge(psReport);
			return;
		}

		/// <summary>
		/// Matches on Id when psReport has one, and otherwise on Title. Example: Id empty and Title
		/// "X" returns the first entry titled "X"; with both empty, nothing matches.
		/// </summary>
		private PsReport FindReport(PsReport psReport)
		{
			if (!psReport.Id.IsNullOrEmpty())
			{
				return Find(p => p.Id == psReport.Id);
			}
			if (!psReport.Title.IsNullOrEmpty())
			{
				return Find(p => p.Title == psReport.Title);
			}
			return null;
		}

		/// <summary>
		/// With a Completed status, the average score is computed first, which can change the
		/// status and fills sData. A resulting None status returns without writing. Any other
		/// non-Completed status sends an error ping, and the POScore row is then written with
		/// avgScore, which stays 0.0 when no average was computed.
		/// </summary>
		public void SendProactiveServicePing(PsDoc.Display context, string productShortName, POScore.StatusType status)
		{
			var sData = new List<NameValuePair>();
			var avgScore = 0.0;
			using (var db = App.Current.Sdb.OpenDb())
			{
				if (status == POScore.StatusType.Completed)
				{
					status = PsReportScore.ComputeAverageScore(this, context, sData, db, out avgScore);
				}

				var sessionId = new DbFileSetting().Lookup(db).SessionId;
			}
			if (sData.Count == 0)
			{
				sData = null;
			}
			if (status == POScore.StatusType.None)
			{
				return;
			}
			if (status != POScore.StatusType.Completed) //don't send ping if PO is completed
			{
				SelsarexTelemetry.SendErrorPing(ReportOnError.ErrorSource.ScanPO + " " + status, productShortName);
			}
			
			using (var db = App.Current.Sdb.OpenDb())
			{
				var poScore = new POScore
					{
						ProductShortName = productShortName,
						Score = avgScore,
						Status = status
					};
				poScore.Write(db);
			}
		}

		/// <summary>
		/// Sends Proactive Service Self-Help/Troubleshifter ping.
		/// </summary>
		/// <param name="productShortName">The product short name</param>
		/// <param name="score">Total score of the test run</param>
		/// <param name="subTestResults">Individual test results</param>
		public static void SendProactiveServiceSelfHelpPing(string productShortName, double score, List<NameValuePair> subTestResults)
		{
			// The session id is read in its own connection, which is closed before the ping is
			// sent.
			string sessionId;
			using(var db = App.Current.Sdb.OpenDb())
			{
				sessionId = new DbFileSetting().Lookup(db).SessionId;
			}
			var psScore = new PsScore()
				{
					Score = score,
					SessionId = sessionId,
					ShortName = productShortName,
					Type = PsDoc.Display.SelfHelp.ToCanonicalString(),
					AdditionalData = subTestResults
				};
			JsonPing.Send(psScore);

			// After the ping, the score is also stored as a Completed POScore for the product.
			using (var db = App.Current.Sdb.OpenDb())
			{
				var poScore = new POScore
					{
						ProductShortName = productShortName,
						Score = score,
						Status = POScore.StatusType.Completed
					};
				poScore.Write(db);
			}
		}
	}
}
