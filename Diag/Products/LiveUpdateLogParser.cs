using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    class LiveUpdateLogParser : SdLogParser
    {
        /// <summary>
        /// Must equal the number of fields added in the constructor and the number of values in
        /// Columns.
        /// </summary>
        const int FieldCount = 7;

        const string ErrorPattern = @"return code of (\d+), (.*)";
        const string AvailableUpdatesPattern = @"(\d+) updates available";
        const string SuccessfulUpdatePattern = @"(\d+) were installed";
        const string FailedUpdatePattern = @"(\d+) failed to install";

        private Db _db;
        /// <summary>
        /// A list index maps to a SessionEvents value; text not in the list gives -1, which is
        /// SESSION_UNKNOWN.
        /// </summary>
        private List<string> _SessionEventsMap = new List<string>()
        {"SESSION START EVENT",
         "SESSION END SUCCESSFUL EVENT"
        };

        /// <summary>
        /// Column names and numbers for the LiveUpdate log table.
        /// </summary>
        private enum Columns : int
        {
            /// <summary>
            /// These indexes must follow the order of the AddField calls in the constructor.
            /// </summary>
            StartTime = 0,
            EndTime = 1,
            ErrorCode = 2,
            ErrorDetails = 3,
            AvailableUpdates = 4,
            SuccessfulUpdates = 5,
            FailesUpdates = 6
        }

        private enum SessionEvents : int
        {
            SESSION_UNKNOWN = -1,
            SESSION_START = 0,
            SESSION_END = 1
        }



        public LiveUpdateLogParser(Db db, string logfile) : base()
        {
            _db = db;

            LogFileName = logfile;
            CommentStartSeq = "//";
            // Rows span several lines: a start line opens a row and an end line closes it, so
            // ParseLine itself always returns null.
            IsMultiLineParse = true;
            AddToSDBZ = true;

            TableName = "LiveUpdateLogTbl";
            AddField(new SdLogField(typeof(string), "StartTime"));
            AddField(new SdLogField(typeof(string), "EndTime"));
            AddField(new SdLogField(typeof(string), "ErrorCode"));
            AddField(new SdLogField(typeof(string), "ErrorDetails"));
            AddField(new SdLogField(typeof(int), "AvailableUpdates"));
            AddField(new SdLogField(typeof(int), "SuccessfulUpdates"));
            AddField(new SdLogField(typeof(int), "FailedUpdates"));
        }

        public override string[] ParseLine(string line)
        {
            // Most lines do not include a timestamp so ignore.
            int position = line.IndexOf(" -> ");
            if (position <= 0)
                return null;

            string datestr = line.Substring(0, position);
            // Text after the arrow is split on '-' with empty parts dropped, so a dash inside a
            // message also splits it. Field 1 names the event and field 2 holds its message.
            string[] fields = line.Substring(position + 4).Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

            if (fields == null || fields.Length <= 1)
                return null;

            if (!fields[0].StartsWith("EVENT"))
                return null;

            // Look for certain lines to write rows.
            switch ((SessionEvents)_SessionEventsMap.IndexOf(fields[1].Trim()))
            {
                case SessionEvents.SESSION_START:
                    // fields[2] may be absent, as only two fields are guaranteed by the check
                    // above.
                    ProcessSessionStart(datestr, fields.Length > 2 ? fields[2] : string.Empty);
                    break;

                case SessionEvents.SESSION_END:
                    ProcessSessionEnd(datestr, fields.Length > 2 ? fields[2] : string.Empty);
                    break;

                default:

                    break;
            }

            return null;
        }

        public override bool CreateSDBZTable()
        {
            List<string> General = new List<string>();

            try
            {
                Table table = new Tables.LiveupdateLogTbl();
                string sql = CreateTable.Sql(table, out General);
                Sql.ExecuteNonScalar(_db, sql);
                foreach (string Sidx in General)
                {
                    // Runs each index statement from General.
                    Sql.ExecuteNonScalar(_db, Sidx);
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        public override bool InsertSDBZRow(object[] RowData)
        {
            // Values are written by position, in the same order as Columns.
            using (Sql insert = new Sql(_db, LiveupdateLogTbl.ToString()))
            {
                insert.AddField(LiveupdateLogTbl.StartTime_LTH, RowData[0].ToString());
                insert.AddField(LiveupdateLogTbl.EndTime_LTH, RowData[1].ToString());
                insert.AddField(LiveupdateLogTbl.ErrorCode_LTH, RowData[2].ToString());
                insert.AddField(LiveupdateLogTbl.ErrorDetails_LTH, RowData[3].ToString());
                insert.AddField(LiveupdateLogTbl.AvailableUpdates_LTH, RowData[4].ToString());
                insert.AddField(LiveupdateLogTbl.SuccessfulUpdates_LTH, RowData[5].ToString());
                insert.AddField(LiveupdateLogTbl.FailesUpdates_LTH, RowData[6].ToString());
                insert.Insert();
            }
            return true;
        }
        /// <summary>
        /// Process beginning of an event group
        /// </summary>
        /// <param name="datestr"></param>
        private void ProcessSessionStart(string datestr, string value)
        {
            // Begin new row (because we will most likely encounter header information
            // that we need to capture, but this may occur in the middle of a previous
            // SESSION_START/SESSION_STOP segment, so we cannot EndRow() first.
            //
            this.StartNewRow(false);

            // Set start time
            this.SetData((int)Columns.StartTime, datestr);
        }

        /// <summary>
        /// Process end of an event group.
        /// </summary>
        /// <param name="datestr"></param>
        /// <param name="value"></param>
        private void ProcessSessionEnd(string datestr, string value)
        {
            // Capture EndTime
            //
            this.SetData((int)Columns.EndTime, datestr);

            // Parse the status field
            //
            ParseErrorInformation(value);

            // Parse the update counts
            //
            ParseUpdateInformation(value);


            // Done parsing the session.  Close row.
            //
            this.EndRow();
        }

        /// <summary>
        /// Parse the EVENT SESSION END return codes message for general error code and error code 
        /// </summary>
        /// <param name="input"></param>
        private void ParseErrorInformation(string input)
        {
            try
            {
                //Check for error code in the input String
                System.Text.RegularExpressions.Regex reE = new System.Text.RegularExpressions.Regex(ErrorPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.MatchCollection mE = reE.Matches(input);
                // For example, "return code of 4, failure" gives ErrorCode "4" and ErrorDetails
                // "failure".
                if (mE.Count >= 1 && mE[0].Groups.Count >= 3)
                {
                    this.SetData((int)Columns.ErrorCode, mE[0].Groups[1].Value);
                    this.SetData((int)Columns.ErrorDetails, mE[0].Groups[2].Value);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Parse the EVENT SESSION END return codes message for update information 
        /// </summary>
        /// <param name="input"></param>
        private void ParseUpdateInformation(string input)
        {
            try
            {
                //Check for Available updates in the input String
                System.Text.RegularExpressions.Regex reA = new System.Text.RegularExpressions.Regex(AvailableUpdatesPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.MatchCollection mA = reA.Matches(input);
                if (mA.Count >= 1 && mA[0].Groups.Count >= 2)
                {
                    // The regular expressions require digits, but a value too large for int makes
                    // int.Parse throw. The catch then skips any counts not yet set.
                    this.SetData((int)Columns.AvailableUpdates, int.Parse(mA[0].Groups[1].Value));
                }

                //Check for successful updates in the input String
                System.Text.RegularExpressions.Regex reS = new System.Text.RegularExpressions.Regex(SuccessfulUpdatePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                mA = reS.Matches(input);
                if (mA.Count >= 1 && mA[0].Groups.Count >= 2 && mA[0].Groups.Count >= 2)
                {
                    this.SetData((int)Columns.SuccessfulUpdates, int.Parse(mA[0].Groups[1].Value));
                }

                //Check for failed updates in the input String
                System.Text.RegularExpressions.Regex reF = new System.Text.RegularExpressions.Regex(FailedUpdatePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                mA = reF.Matches(input);
                if (mA.Count >= 1 && mA[0].Groups.Count >= 2 && mA[0].Groups.Count >= 2)
                {
                    this.SetData((int)Columns.FailesUpdates, int.Parse(mA[0].Groups[1].Value));
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
