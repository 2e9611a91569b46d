/*
 * Runs a menu fix delegate and turns its return value into a success flag, log entries and events.
 * FixAction.DoFix calls the delegate once, then reads the result as an AutofixResult or a boxed
 * bool. With a database open it writes a start entry and an outcome entry, and an AutofixResult is
 * also published through WorkPerformedEventPublisher. The shared reboot notification is raised
 * only for a successful result on an instance whose IsRebootRequired is set. FixAction<T> passes
 * itself to an Action<T> and does nothing else.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Utils;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Products.Events;

namespace Alvovio.Diag.Products
{
    public class FixAction : FixActionBase
    {
        public delegate object FixDelegate();
        public FixDelegate fix { get; set; }

        public override void DoFix(string LTID)
        {
            // Drops the last three characters of the id for log text, so "CleanTemp_LT" becomes
            // "CleanTemp". An id shorter than three characters throws ArgumentOutOfRangeException.
            String Title = LTID.Remove(LTID.Length - 3);
            bool result = false;

            // The delegate runs before any logging, so it also runs when no database is available.
            // A null fix throws NullReferenceException here.
            object obj = fix();

            if (App.Current.Sdb != null)
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    new SdCmdLog(new ObjectName(this), SdCmdLogTbl.EntryType.cmd, "Started performing " + Title).Write(db);
                    // With a database, a null return or any other type matches neither branch.
                    // Only the start entry is written and result stays false, so no reboot
                    // notification follows.
                    if (obj is AutofixResult)
                    {
                        AutofixResult AFResult = obj as AutofixResult;
                        WorkPerformedEventArgs eventArgs = null;
                        // These defaults cover every AutofixResult type other than Error and
                        // Success. Such a result is logged as an end entry with the Cancelled
                        // prefix, and result stays false.
                        SdCmdLogTbl.EntryType entryType = SdCmdLogTbl.EntryType.end;
                        String AFMessage = "Cancelled performing ";

                        if (AFResult.Result == AutofixResult.Type.Error)
                        {
                            AFMessage = "Error performing ";
                        }
                        else if (AFResult.Result == AutofixResult.Type.Success)
                        {
                            entryType = SdCmdLogTbl.EntryType.success;
                            AFMessage = "Done performing ";
                            result = true;
                        }
                        eventArgs = new WorkPerformedEventArgs(LTID, AFResult.MessageId, AFResult.Result);
                        new SdCmdLog(new ObjectName(this), entryType, AFMessage + Title).Write(db);
                        WorkPerformedEventPublisher.SendEvent(this, eventArgs);
                    }
                    else if (obj is bool?)
                    {
                        // A boxed bool matches bool? here. False is logged as an end entry with
                        // the Error prefix.
                        result = (obj as bool?).Value;
                        if (result)
                        {
                            new SdCmdLog(new ObjectName(this), SdCmdLogTbl.EntryType.success, "Done performing " + Title).Write(db);
                        }
                        else
                        {
                            new SdCmdLog(new ObjectName(this), SdCmdLogTbl.EntryType.end, "Error performing " + Title).Write(db);
                        }
                    }
                }
            }
            else
            {
                // Without a database nothing is logged. A null return from the fix is taken as
                // success and forces a reboot request; any other result is read as above.
                if (obj == null)
                {
                    result = IsRebootRequired = true;
                }
                else if (obj is AutofixResult)
                {
                    AutofixResult AFResult = obj as AutofixResult;
                    result = AFResult.Result == AutofixResult.Type.Success;
                    WorkPerformedEventPublisher.SendEvent(this, new WorkPerformedEventArgs(LTID, AFResult.MessageId, AFResult.Result));
                }
                else if (obj is bool?)
                {
                    result = (obj as bool?).Value;
                }
            }

            // Apart from the null case above, IsRebootRequired is read as it currently stands on
            // this instance.
            if (result && IsRebootRequired)
            {
                OnRebootNotification();
            }
        }

        /// <summary>
        /// Raises the reboot notification without running any fix or checking IsRebootRequired.
        /// </summary>
        public static void EnableReboot()
        {
            OnRebootNotification();
        }
    }

    public class FixAction<T> : FixActionBase
    {
        public Action<T> fix { get; set; }

        public override void DoFix(String Title)
        {
            fix.DynamicInvoke(this);
        }
    }
}
