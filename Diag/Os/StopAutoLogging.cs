/*
 * A debug action that stops a named event trace session by running logman.exe with -ets stop and
 * the session name. It needs no confirmation and no reboot. OnTakeAction builds one ScExternalCmd,
 * runs it directly through ScExternalCmds and returns that command's status. If building or
 * running the command throws, the action returns STOPPED instead. Name returns the product passed
 * to the constructor, and StatusText maps the run status to a text key.
 */
using System;
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class StopAutoLogging : DebugActionItem
    {
        static int serial = 0;
        public string SessionName;

        public override Boolean ConfirmationRequired
        {
            get
            {
                return false;
            }
        }

        public override string Name
        {
            get
            {
                return _product;
            }
        }

        public override string StatusText
        {
            get
            {
                // Any status other than TO_DO, RUNNING and SUCCESS, ERROR included, maps to the
                // failed text key.
                switch (RunStatus)
                {
                    case Tables.SdCmdTbl.Status.TO_DO:
                        return "DebugLogmanStopAction_LT";
                    case Tables.SdCmdTbl.Status.RUNNING:
                        return "DebugLogmanStoppingAction_LT";
                    case Tables.SdCmdTbl.Status.SUCCESS:
                        return "DebugLogmanStoppedAction_LT";
                    case Tables.SdCmdTbl.Status.ERROR:
                    default:
                        return "DebugLogmanStopFailedAction_LT";
                }
            }
        }

        static int NextSerial()
        {
            return serial += 1;
        }

        string _product = "";

        public StopAutoLogging(string product, string sessionname)
            : base(DebugActionRebootType.No)
        {
            _product = product;
            FilePaths = new List<string>();
            SessionName = sessionname;
        }

        public List<string> FilePaths
        {
            get;
            set;
        }

        protected override Alvovio.Diag.Tables.SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            try
            {
                ScExternalCmds externalCmds = new ScExternalCmds();
                ScExternalCmd exCmd = new ScExternalCmd();

                exCmd.ExeName = "logman.exe";
                exCmd.ExePath = @"%windir%\system32";
                // -ets sends the stop straight to the running session, and SessionName is appended
                // exactly as given.
                exCmd.ExeOptions = " -ets stop " + SessionName;
                exCmd.ExpandBy = ExpandBy.Environment;
                exCmd.RunUnrestricted = true;

                externalCmds.Commands.Add(exCmd);
                // Runs at once with an unnamed ObjectName and no parent collector.
                externalCmds.DirectCmd(new ObjectName(), null);
                return externalCmds.CmdStatus;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            // Reached only when an exception was caught above.
            return Alvovio.Diag.Tables.SdCmdTbl.Status.STOPPED;
        }
    }
}
