/*
 * Writes one reporter's outcome to the database inside a single transaction. Write first removes
 * the reporter's earlier row when it may be updated. Unless the status is None, it then stores an
 * info object and a report row pointing to it. For a Reporter it also stores each test or test
 * result as its own row. The reporter is kept in fields as ReporterBase, Reporter and PsReporter,
 * so the private steps can branch on its concrete type.
 */
using System;
using System.Linq;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class Rpt
	{
		private Alvovio.Diag.Tables.ISdRpt _SdRpt;
		private Db				_Db;
		private ReporterBase	_ReporterBase;
		private Reporter		_Reporter;
		private PsReporter		_PsReporter;

		public Rpt()
		{
		}

		/// <summary>
		/// Each call overwrites the fields that the private helpers read, so one instance handles
		/// one write at a time.
		/// </summary>
		internal void Write(Db db, ReporterBase reporter)
		{
			_Db				= db;
			_ReporterBase	= reporter;
			_Reporter		= reporter as Reporter;
			_PsReporter		= reporter as PsReporter;

			Sql.TransactionBegin(_Db);
			try
			{
			// The old row is deleted before the new one is inserted, so an updated report does not
			// leave its previous row behind.
			if (_ReporterBase.CanBeUpdated)
			{
				DeleteIfPresent();
			}
			// A None status skips the report row, but for a Reporter the test rows below are still
			// written.
			if (reporter.Status != SdRptTbl.StatusType.None)
			{
				SetSdRpt(WriteRptInfo());

				_SdRpt.Write(_Db);
			}
			if (_Reporter != null)
			{
				// Test results take precedence; the plain test list is written only when there are
				// no results.
				if (_Reporter.RptTestResults.HasResults)
				{
					WriteRptTestResultsList();
				}
				else
				{
					WriteRptTestList();
				}
			}
			Sql.TransactionEnd(_Db);
			}
			catch
			{
				// A failed write is rolled back, so no half-written report is kept.
				Sql.TransactionRollBack(_Db);
				throw;
			}
		}

		/// <summary>
		/// Returns the row id of the stored info object, which SetSdRpt records in the report row.
		/// Returns 0 when the reporter is neither a Reporter nor a PsReporter.
		/// </summary>
		private long WriteRptInfo()
		{
			if (_Reporter != null)
			{
				var rptInfo = new RptInfo(_Reporter);

				// With the logkbs option, the report's article links are appended to the named CSV
				// file before the info is stored.
				if (ScGlobal.CmdLine.IsCmdLineOption(Help.CmdLineOption.logkbs))
				{
					var logkbsFile = ScGlobal.CmdLine.GetCmdOption<string>(Help.CmdLineOption.logkbs);
					rptInfo.LogKbs(logkbsFile);
				}

				return new SdVarClass("ScriptEngine.dll", rptInfo,
					_Reporter.DecoratedSource).Write(_Db);
			}
			if (_PsReporter != null)
			{
				var psRptInfo = new PsRptInfo(_PsReporter);
				return new SdVarClass("ScriptEngine.dll", psRptInfo,
					_PsReporter.DecoratedSource).Write(_Db);
			}
			return 0;
		}

		/// <summary>
		/// Builds the report row from the reporter's shared fields and keeps it in _SdRpt for Write
		/// to store.
		/// </summary>
		private void SetSdRpt(long rptInfoRowId)
		{
			SdRpt sdRpt		= null;
			SdPsRpt sdPsRpt	= null;

			if (_Reporter != null)
			{
				_SdRpt = sdRpt = new SdRpt();
			}
			else if (_PsReporter != null)
			{
				_SdRpt = sdPsRpt = new SdPsRpt();
			}
			// A command-line status (allok, allerror ...) overrides the reporter's own status, and the
			// override is written back to the reporter.
			if (ScGlobal.CmdLine.AllStatusType != ScGlobal.CmdLineParser.AllStatusTypeDefault)
			{
				_ReporterBase.Status = ScGlobal.CmdLine.AllStatusType;
			}
			_SdRpt.RptInfoRowId		= rptInfoRowId;
			_SdRpt.Category			= _ReporterBase.Category;
			_SdRpt.ShortName		= _ReporterBase.ShortName;
			_SdRpt.ForProduct		= _ReporterBase.ForProduct;
			_SdRpt.Source			= _ReporterBase.DecoratedSource;
			_SdRpt.Status			= _ReporterBase.Status;
			_SdRpt.Title			= _ReporterBase.Title;

			if (_Reporter != null)
			{
				// For a Reporter with an empty title, the first RptTitleList entry whose status
				// equals the final status supplies the title. Example: a final status of Failed
				// picks the Failed entry, if one exists.
				sdRpt.TitleForReporting = _Reporter.TitleForReporting;
				if (string.IsNullOrEmpty(_SdRpt.Title))
				{
					var title = _Reporter.RptTitleList.Find(p => p.Status == _SdRpt.Status);
					if (title != null)
					{
						_SdRpt.Title = title.Title;
					}
				}
			}
		}

		/// <summary>
		/// Each test is stored as its own object, named after the reporter's source name and the
		/// test id, then linked by an SdRow carrying the test's status. A test whose write throws
		/// is skipped, and the loop goes on.
		/// </summary>
		private void WriteRptTestList()
		{
			foreach (var rptTest in _Reporter.RptTestList)
			{
				try
				{
					var rptTestRowId = new SdVarClass("ScriptEngine.dll", rptTest,
						new ObjectName(_Reporter.DecoratedSource.Name, rptTest.Id)).Write(_Db);
					new SdRow(_Reporter.DecoratedSource, rptTest.Status, rptTestRowId).Write(_Db);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Same steps as WriteRptTestList, but over the reporter's TestResultList.
		/// </summary>
		private void WriteRptTestResultsList()
		{
			foreach (var rptTest in _Reporter.RptTestResults.TestResultList)
			{
				try
				{
					var rptTestRowId = new SdVarClass("ScriptEngine.dll", rptTest,
						new ObjectName(_Reporter.DecoratedSource.Name, rptTest.Id)).Write(_Db);

					new SdRow(_Reporter.DecoratedSource, rptTest.Status, rptTestRowId).Write(_Db);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Finds the earlier report row by the reporter's Source and deletes it. PsReporters are
		/// left untouched.
		/// </summary>
		private void DeleteIfPresent()
		{
			if (_Reporter == null)
			{
				return;
			}
			var sdRpt = SdRpt.Lookup(_Db, _Reporter.Source);
			if (sdRpt != null)
			{
				SdRpt.Delete(_Db, sdRpt);
			}
		}
	}
}
