/*
 * Builds the LPA summary grid from stored scan data. CreateGrid sets the database handle first,
 * because every check reads _Db. It then runs the checks in a fixed order: files to submit, bad
 * files, drive autoruns, and the Winlogon Shell and userinit registry values. Each check adds
 * TestResult entries to one shared TestResults, which fills and returns its grid. The file checks
 * list matching files by descending score. Missing or failed autorun and registry data is reported
 * as Incomplete.
 */
using System;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using db = Alvovio.Diag.Framework.Db;
using LT = Alvovio.Diag.Framework.LtString;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// - For summary, review automatic runs, shell, userint for changes, indicating initial infection.
    /// - Any files not good.
    /// </summary>
    public class LpaReport
    {
        #region Fields
        /// <summary>
        /// CreateGrid never clears this instance, so calling it twice on one LpaReport appends a
        /// second set of results.
        /// </summary>
        TestResults _TestResults = new TestResults();
        private const string WinLogon = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion\Winlogon";
        /// <summary>
        /// The shortened key appears in user-facing messages; the full WinLogon path labels each
        /// registry test's detail.
        /// </summary>
        private const string WinLogonSmall = @"...\Winlogon\";
        private db _Db; 
        #endregion

        public ShGrid CreateGrid(db db)
        {
            _Db = db;
            CheckForSubmitFiles();
            CheckForBadFiles();
            CheckAutoRuns();
            CheckRegValue("Shell", "explorer.exe");
            // The expected userinit value is the system folder joined with "userinit.exe,",
            // trailing comma included. If the folder lookup fails, the expected value is empty.
            CheckRegValue("userinit", GetUserInitPath());

            _TestResults.FillGridWithResults();
            return _TestResults.Grid;
        }

        private void CheckForSubmitFiles()
        {
            // Zero files awaiting submission gives Good; any other count gives NeedTier2 and a
            // table listing the files.
            int objectPossibleBadFiles = new SmrLpRep(null).GetSubmitted(_Db);

            var testResult = new TestResult("ChkForSubmitFiles",
                (objectPossibleBadFiles == 0 ? SdRptTbl.StatusType.Good : SdRptTbl.StatusType.NeedTier2),
                    LT.Format("SubmitFiles_LT", objectPossibleBadFiles));
            if (objectPossibleBadFiles != 0)
            {
                AddFilesToSubmit(testResult);
            }
            _TestResults.Add(testResult);
        }

        private void CheckForBadFiles()
        {
            int badFiles = new SmrLpRep(null).GetBadRep(_Db);
            // Unlike the submit check, this adds no result at all when there are no bad files.
            if (badFiles != 0)
            {
                var testResult = new TestResult("ChkForBadFiles",
                    (badFiles == 0 ? SdRptTbl.StatusType.Good : SdRptTbl.StatusType.NeedTier2),
                        LT.Format("BadFilesList_LT", badFiles));
                AddFilesToBad(testResult);
                _TestResults.Add(testResult);
            }
        }

        private void AddFilesToSubmit(TestResult testResult)
        {
            testResult.Tests = new TestsMultipleCol();

            testResult.Tests.Headers.Add(new Header("Score"));
            testResult.Tests.Headers.Add(new Header("File"));
            testResult.Tests.ShowHeaders = true;

            // Left outer joins keep LP file rows even when the file or directory record is
            // missing; the path and name then come back as empty strings.
            var sql = new Sql<SmrLpFileTbl>(_Db);
            sql.AddFields(SmrLpFileTbl.Score_LTH, FsDirectories.Path_LTH, FsFiles.Filename_LTH);
            sql.Join(SqlInst.JoinType.LeftOuter, FsFiles.UID, SmrLpFileTbl.FileIdFK);
            sql.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, FsFiles.ParentDirectory_LTH);

            sql.AddOrderBy(SmrLpFileTbl.Score_LTH, SqlInst.OrderBy.Desc);
            // The two conditions are OR-ed, so files with status Suspect or Submit are listed,
            // highest score first. Database errors throw out of the query.
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equals, (int)SmrLpFileTbl.StatusType.Suspect);
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equals, (int) SmrLpFileTbl.StatusType.Submit);
            foreach (System.Data.DataRow row in sql.ExecuteRows(DbException.Throw.Yes).Rows)
            {
                var newRow = new Row();
                newRow.Cells.Add(new Alvovio.Diag.Framework.Grid.TextCell(row.ItemArray[0].ToString()));
                // The directory path and file name are joined to form the displayed file path.
                newRow.Cells.Add(new Alvovio.Diag.Framework.Grid.TextCell(RegPath.Combine(row.ItemArray[1].ToString(), row.ItemArray[2].ToString())));
                testResult.Tests.Rows.Add(newRow);
            }
        }

        private void AddFilesToBad(TestResult testResult)
        {
            testResult.Tests = new TestsMultipleCol();

            testResult.Tests.Headers.Add(new Header("Score"));
            testResult.Tests.Headers.Add(new Header("File"));
            testResult.Tests.ShowHeaders = true;

            var sql = new Sql<SmrLpFileTbl>(_Db);
            sql.AddFields(SmrLpFileTbl.Score_LTH, FsDirectories.Path_LTH, FsFiles.Filename_LTH);
            sql.Join(SqlInst.JoinType.LeftOuter, FsFiles.UID, SmrLpFileTbl.FileIdFK);
            sql.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, FsFiles.ParentDirectory_LTH);

            sql.AddOrderBy(SmrLpFileTbl.Score_LTH, SqlInst.OrderBy.Desc);
            // Only the Bad status is selected; with a single condition, the Or acts as a plain
            // filter.
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equals, (int)SmrLpFileTbl.StatusType.Bad);
            foreach (System.Data.DataRow row in sql.ExecuteRows(DbException.Throw.Yes).Rows)
            {
                var newRow = new Row();
                newRow.Cells.Add(new Alvovio.Diag.Framework.Grid.TextCell(row.ItemArray[0].ToString()));
                newRow.Cells.Add(new Alvovio.Diag.Framework.Grid.TextCell(RegPath.Combine(row.ItemArray[1].ToString(), row.ItemArray[2].ToString())));
                testResult.Tests.Rows.Add(newRow);
            }
        }

        private void CheckAutoRuns()
        {
            AutoRuns autoRuns = null;
            string testNameCalled = "AutoRuns";

            // Any lookup failure is swallowed and treated like absent data, which gives one
            // Incomplete result.
            try
            {
                autoRuns = AutoRuns.Lookup(_Db, App.Current.ExecutionDir);
            }
            catch (System.Exception)
            { }

            if (autoRuns == null)
            {
                _TestResults.Add(new TestResult(testNameCalled, SdRptTbl.StatusType.Incomplete,
                    LT.Format("RegValueNotCollected_LT", "autorun.inf")));

                return;
            }

            var autorunAppear = new StringBuilder();
            var autorunNotAppear = new StringBuilder();
            // Drives with Good status go to one comma-separated list and every other status to the
            // other. Example: drive C Good and drive E with any other status give a NeedTier1
            // result naming E and a Good result naming C. An empty AutoRunList adds no result.
            foreach (AutoRun autoRun in autoRuns.AutoRunList)
            {
                if (autoRun.Status == SdRptTbl.StatusType.Good)
                {
                    autorunAppear.AppendDelimited(autoRun.Drive, ", ");
                }
                else
                {
                    autorunNotAppear.AppendDelimited(autoRun.Drive, ", ");
                }
            }

            if (autorunNotAppear.Length > 0)
            {
                _TestResults.Add(new TestResult(testNameCalled, SdRptTbl.StatusType.NeedTier1,
                    LT.Format("AutorunInfPresent_LT", autorunNotAppear.ToString())));

            }

            if (autorunAppear.Length > 0)
            {
                _TestResults.Add(new TestResult(testNameCalled, SdRptTbl.StatusType.Good,
                    LT.Format("AutorunInfNotPresent_LT", autorunAppear.ToString())));
            }
        }

        private void CheckRegValue(string regValueName, string expectedValue)
        {
            // The value is read from the native registry view under the full Winlogon key.
            StRegValue osRegValue = StRegValue.LookupByPath(_Db, WinLogon, regValueName, SystemView.Native);

            TestResult testResult = null;
            string testName = "ChkRegValue" + regValueName;

            // Absent value gives Incomplete; a read error gives Incomplete with the error code. A
            // successful read is compared case-insensitively with the expected value: a match
            // gives Good, a mismatch gives NeedTier2.
            if (osRegValue.IsPresent())
            {
                if (osRegValue.Error == WinError.Success)
                {
                    string pathAbbrev = RegPath.Combine(WinLogonSmall, regValueName);

                    string message = string.Empty;
                    SdRptTbl.StatusType status = SdRptTbl.StatusType.Good;
                    if (!osRegValue.Value.Equals(expectedValue, StringComparison.OrdinalIgnoreCase))
                    {
                        message = LT.Format("RegValueSetToExpected_LT", pathAbbrev, osRegValue.Value, expectedValue);
                        status = SdRptTbl.StatusType.NeedTier2;
                    }
                    else
                    {
                        message = LT.Format("RegValueSetTo_LT", pathAbbrev, osRegValue.Value); 
                    }

                    testResult = new TestResult(testName, status, message.ToString());
                }
                else
                {
                    testResult = new TestResult(testName, SdRptTbl.StatusType.Incomplete,
                        LT.Format("RegValueCollectingError_LT", osRegValue.Error, WinLogonSmall));
                }
            }
            else
            {
                testResult = new TestResult(testName, SdRptTbl.StatusType.Incomplete,
                    LT.Format("RegValueNotCollected_LT", WinLogonSmall));
            }

            // Every branch above assigns testResult, so the full key path can always be attached
            // as its single-column detail.
            testResult.Tests = new TestsSingleCol(RegPath.Combine(WinLogon, regValueName));
            testResult.Tests.ShowGridLines = false;
            _TestResults.Add(testResult);
        }

        private string GetUserInitPath()
        {
            try
            {
                return System.IO.Path.Combine(WinFolder.Lookup(_Db).System, @"userinit.exe,");
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }
    }
}
