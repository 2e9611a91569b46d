/*
 * Compares the clock offset stored in the scan database against warning and error thresholds given
 * in minutes. It reports the result as a status line plus lines for the current time, the
 * corrected time and the time zone. GetTestLtid turns the offset into a text id and a rounded
 * count by picking a unit (seconds, minutes, hours or days), a plural form and a direction. A
 * missing or unreadable offset gives NoData. The nested Autofix sets the Windows clock to UTC now
 * plus the stored offset. It records success in a static flag and a database variable, which
 * IsCompleted reads.
 */
using System;
using System.Windows.Forms;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class RHC_SystemDateTime : ParameterizedReporterWithAutofix
    {
        /// <summary>
        /// The unit picked by Kind from the absolute offset: under 60 s, under 1 h, under 1 day,
        /// otherwise days.
        /// </summary>
        enum TimeKind
        {
            Seconds,
            Minutes,
            Hours,
            Days,
        };

        /// <summary>
        /// Both thresholds are in minutes. CheckSystemDate divides the stored seconds by 60 before
        /// comparing them.
        /// </summary>
        public int ErrorThreshold { get; set; }
        public int WarningThreshold { get; set; }
        public override CategoryType Category { get { return CategoryType.OsProblem; } }
        protected sealed override string ReportName { get { return "RHC_SystemDateTime"; } }
        public override string Overview { get { return "RHC_SystemDateTime_Overview_LT"; } }
        public override string Problem { get { return string.Empty; } }
        /// <summary>
        /// Built from ForProduct so that each product has its own autofix id.
        /// </summary>
        public override string AutofixId { get { return this.ForProduct + "|RHC_SystemDateTime"; } }
        public override ObjectName Source 
        { 
            get
            {
                // The dot is added only when Name is non-empty. For example, ForProduct "P" with
                // Name "" gives "P", and with Name "n" gives "P.n".
                string separator = String.IsNullOrEmpty(this.Name) ? "" : ".";
                return new ObjectName(this, this.ForProduct + separator + this.Name);
            } 
        }
        public override string TitleForReporting { get { return "Check the system's time"; } }
        /// <summary>
        /// Offered only after a run that ended in Warning or Error. Ok and NoData results cannot be
        /// fixed.
        /// </summary>
        protected internal override bool CanFixNow
        {
            get { return base.Status == SdRptTbl.StatusType.Warning || base.Status == SdRptTbl.StatusType.Error; }
        }

        public override string Title
        {
            get { return base.TitleForStatus; }
        }

        public override Status Run()
        {
            CheckSystemDate();
            return SdCmdTbl.Status.Completed;
        }

        public RHC_SystemDateTime()
        {
            RptTitleList.AddRange
                ( new RptTitle[]
                    {
                        new RptTitle(SdRptTbl.StatusType.Ok, "RHC_SystemDateTime_TitleOk_LT"),
                        new RptTitle(SdRptTbl.StatusType.Warning, "RHC_SystemDateTime_TitleWarning_LT"),
                        new RptTitle(SdRptTbl.StatusType.Error, "RHC_SystemDateTime_TitleError_LT"),
                        new RptTitle(SdRptTbl.StatusType.NoData, "RHC_SystemDateTime_TitleNoData_LT"),
                        new RptTitle(SdRptTbl.StatusType.Undefined, "RHC_SystemDateTime_Title_LT"),
                    }
                );
        }

        private void CheckSystemDate()
        {
            try
            {
                double? timeoff;

                try
                {
                    // The value is in seconds, and a positive value means the local clock is
                    // behind. A NullReferenceException from this lookup is treated as no stored
                    // value. Any other exception falls through to the outer catch and gives
                    // NoData.
                    timeoff = DbVar.Get<double>(this.Db, "TimeOffBySeconds");
                }
                catch (System.NullReferenceException)
                {
                    timeoff = null;
                }

                // Status starts as Ok here. AddTests reads it to decide whether to show the
                // corrected time.
                Status = SdRptTbl.StatusType.Ok;

                if (timeoff != null)
                {
                    // Error is checked before Warning, so an offset at or over both thresholds
                    // reports Error. For example, -450 s is 7.5 min: with thresholds of 10 and 5
                    // it is below 10 but at least 5, which gives Warning.
                    if (Math.Abs(timeoff.Value / 60) >= ErrorThreshold)
                    {
                        AddTests(SdRptTbl.StatusType.Error, timeoff.Value, timeoff.Value);
                    }
                    else
                    {
                        if (Math.Abs(timeoff.Value / 60) >= WarningThreshold)
                        {
                            AddTests(SdRptTbl.StatusType.Warning, timeoff.Value, timeoff.Value);
                        }
                        else
                        {
                            // For Ok, the status text shows the smaller threshold rather than the
                            // offset itself. For example, thresholds of 10 and 5 give 300 s, which
                            // reads as "within 5 minutes". The real offset is still used for the
                            // corrected time.
                            AddTests(SdRptTbl.StatusType.Ok, (Math.Min(ErrorThreshold, WarningThreshold) * 60), timeoff.Value);
                        }
                    }
                }
                else
                {
                    // AddTests runs before Status is set to NoData, so Status is still Ok at that
                    // point and the corrected-time line is added with no offset.
                    AddTests(SdRptTbl.StatusType.NoData, 0, 0);
                    this.Status = Diag.Tables.SdRptTbl.StatusType.NoData;
                }
            }
            catch
            {
                // Any failure, including one inside AddTests, ends with a NoData result and Status
                // set to NoData.
                AddTests(SdRptTbl.StatusType.NoData, 0, 0);
                this.Status = Diag.Tables.SdRptTbl.StatusType.NoData;
            }
        }

        private void AddTests(SdRptTbl.StatusType status, double seconds_off, double actual_seconds_off)
        {
            DateTime origdatetime = DateTime.Now;
            string timezone = DbVar.Get<string>(this.Db, "TimeZone.Sd", "Unknown_LT");

            // Converts seconds to hours. For example, -18000 gives -5 and 19800 gives 5.5.
            double dOffset = (DbVar.Get<Int64>(this.Db, "LocalTimeSecondsOffsetFromUtc", 0) / 3600.0);
            // Negative values already carry a minus sign, so only zero and positive values get a
            // plus. For example, 0 gives "+0" and 5.5 gives "+5.5".
            string sOffset = (dOffset < 0) ? dOffset.ToString() : "+"+dOffset;

            AddTest(new RptTestSingleCol("TimeStatus", status, GetTestLtid(status, seconds_off)));
            AddTest(new RptTestSingleCol("CurrentTime", SdRptTbl.StatusType.None, LtString.Format("MsftOs_CurrentSystemDateTime_LT", origdatetime.ToString())));
            
            // Reads Status as it stands when this method is called. Only NoData leaves out the
            // corrected time, which is the local now plus the actual offset.
            if (Status != Diag.Tables.SdRptTbl.StatusType.NoData)
                AddTest(new RptTestSingleCol("ActualTime", SdRptTbl.StatusType.None, LtString.Format("MsftOs_ActualDateTime_LT", origdatetime.AddSeconds(actual_seconds_off).ToString())));

            AddTest(new RptTestSingleCol("TimeZone", SdRptTbl.StatusType.None, LtString.Format("MsftOs_CurrentTimeZone_LT", timezone, sOffset)));
        }

        private string GetTestLtid(SdRptTbl.StatusType status, double seconds_off)
        {
            // coerce off integer boundries (we round up if client time is ahead, round down if behind).
            if (seconds_off >= 0.0)
                seconds_off = Math.Ceiling(seconds_off);
            else
                seconds_off = Math.Floor(seconds_off);

            string stat;
            // The rounded absolute offset is the count for the Seconds unit. The other units
            // convert it below with rounding to the nearest unit.
            long seconds_off_abs = (long)Math.Round(Math.Abs(seconds_off));

            if (status == SdRptTbl.StatusType.Ok)
            {
                TimeKind time_kind = Kind(seconds_off);
                switch (time_kind)
                {
                    case TimeKind.Seconds:
                        stat = "TimeWithinThresholdSec";
                        break;
                    case TimeKind.Minutes:
                        stat = "TimeWithinThresholdMin";
                        // Adding half a unit before integer division rounds to the nearest unit.
                        // For example, 90 s gives (90+30)/60 = 2 minutes, and 3701 s gives
                        // (3701+1800)/3600 = 1 hour.
                        seconds_off_abs = (seconds_off_abs + 30) / 60;
                        break;
                    case TimeKind.Hours:
                        stat = "TimeWithinThresholdHour";
                        seconds_off_abs = (seconds_off_abs + 60 * 30) / 3600;
                        break;
                    default: // TimeKind.Days
                        stat = "TimeWithinThresholdDay";
                        seconds_off_abs = (seconds_off_abs + 60 * 60 * 12) / 86400;
                        break;
                }

                // A count of 1 keeps the singular id, and any other count, including 0, adds "s".
                if (seconds_off_abs != 1) { stat = stat + "s"; }
            }
            else if (status == SdRptTbl.StatusType.NoData)
            {
                stat = "CannotDetermineTime";
            }
            else // Error and Warning
            {
                TimeKind time_kind = Kind(seconds_off);
                switch (time_kind)
                {
                    case TimeKind.Seconds:
                        stat = "TimeOffSec";
                        break;
                    case TimeKind.Minutes:
                        seconds_off_abs = (seconds_off_abs + 30) / 60;
                        stat = "TimeOffMin";
                        break;
                    case TimeKind.Hours:
                        seconds_off_abs = (seconds_off_abs + 60 * 30) / 3600;
                        stat = "TimeOffHour";
                        break;
                    default: // TimeKind.Days
                        seconds_off_abs = (seconds_off_abs + 60 * 60 * 12) / 86400;
                        stat = "TimeOffDay";
                        break;
                }
                if (seconds_off_abs != 1) { stat = stat + "s"; }

                // The sign comes from the rounded offset. A negative offset means the clock is
                // ahead and a positive one means it is behind. For example, 89.2 s becomes 90 and
                // gives "TimeOffMinsBehind" with a count of 2.
                if (seconds_off < 0) { stat = stat + "Ahead"; }
                else { stat = stat + "Behind"; }
            }

            return BuildLT(stat, seconds_off_abs);
        }

        /// <summary>
        /// Works on the absolute value, so ahead and behind offsets of the same size get the same
        /// unit.
        /// </summary>
        private TimeKind Kind(double seconds)
        {
            seconds = Math.Abs(seconds);

            if (seconds < 60)
                return TimeKind.Seconds;
            if (seconds < 60 * 60)
                return TimeKind.Minutes;
            if (seconds < 60 * 60 * 24)
                return TimeKind.Hours;
            return TimeKind.Days;
        }

        /// <summary>
        /// Run by the autofix framework. It opens its own database connections instead of using the
        /// reporter's Db.
        /// </summary>
        public class Autofix : IAutofixHandlerImmediate
        {
            /// <summary>
            /// Static, so a successful fix marks every Autofix instance in the process as
            /// completed.
            /// </summary>
            public static bool _Completed = false;
            public bool _suppressConfirmation = true;

            public Autofix(bool suppressConfirmation = true)
            {
                _suppressConfirmation = suppressConfirmation;
            }

            /// <summary>
            /// Also true when the database records an earlier success. Any error while opening or
            /// reading the database gives false.
            /// </summary>
            public bool IsCompleted
            {
                get
                {
                    try
                    {
                        using (Db db = App.Current.Sdb.OpenDb())
                        {
                            return _Completed || DbVar.Get<bool>(db, "Autofix_RHC_SystemDateTime", false);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Reads the stored offset with a default of 0. An offset of 0 skips all work and falls
            /// through to the error result with error_msg left null.
            /// </summary>
            public AutofixResult Fix(out string error_msg)
            {
                error_msg = null;

                double timeoff = 0;
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    timeoff = DbVar.Get<double>(db, "TimeOffBySeconds", 0);
                }

                bool confirmfix = true;

                if (timeoff != 0)
                {
                    // The system-time privilege is enabled first, because Windows refuses to
                    // change the clock without it.
                    if (this.AddTokenPrivilege())
                    {
                        // The confirmation box appears only when suppression is off. Answering No
                        // skips the change and leads to the error result, with error_msg left
                        // null.
                        if (
                            !_suppressConfirmation &&
                            LtMessageBox.Show("RHC_SystemDateTime_TimeFixConfirmation_LT", 
                                              "RHC_SystemDateTime_TimeFixConfirmationCaption_LT", 
                                              MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            confirmfix = false;
                        }

                        if (confirmfix)
                        {
                            // The same sign rule as the report applies: a positive offset moves
                            // the clock forward from UTC now.
                            if (SetTime(DateTime.UtcNow.AddSeconds(timeoff)))
                            {
                                _Completed = true;
                                using (Db db = App.Current.Sdb.OpenDb())
                                {
                                    DbVar.Set<bool>(db, "Autofix_RHC_SystemDateTime", true);
                                }
                    
                                LtMessageBox.Show("RHC_SystemDateTime_TimeSet_LT", null);

                                return new AutofixResult().Succeeded("AgentTool_User_Success_LT");
                            }
                            else
                            {
                                error_msg = "Can't set system time";
                                LtMessageBox.Show("RHC_SystemDateTime_TimeSetError_LT", null);
                            }
                        }
                    }
                    else
                    {
                        error_msg = "Can't set token privilege";
                        LtMessageBox.Show(LtString.Format("RHC_SystemDateTime_TokenPrivilegeError_LT", new object[] { "Alvovio Diagnostic Tool" }), null);
                    }
                }

                // Reached in every case that is not a success: zero offset, a declined prompt, a
                // missing privilege or a failed clock change.
                return new AutofixResult().Error("AgentTool_User_Error_LT");
            }

            /// <summary>
            /// Any exception from the privilege call is turned into false, so Fix reports it as a
            /// privilege error.
            /// </summary>
            private bool AddTokenPrivilege()
            {
                try
                {
                    return Alvovio.Diag.Framework.WinApi.Process.AddTokenPrivilege(Alvovio.Diag.Framework.WinApi.Process.TokenPrivilege.SystemTime);
                }
                catch
                {
                    return false;
                }
            }

            private bool SetTime(DateTime utctime)
            {
                try
                {
                    return Alvovio.Diag.Framework.WinApi.OsApi.SetSystemTime(utctime);
                }
                catch
                {
                    return false;
                }
            }
        };
    }
}
