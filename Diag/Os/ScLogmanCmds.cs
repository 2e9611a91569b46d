/*
 * Runs each ScLogmanCmdItem in Commands in order, passing itself as the parent collector, and
 * returns the highest status any item reported. An exception from one item is logged as an error
 * and the loop moves on, so one failing item does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Principal;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;

using Microsoft.Win32;
using System.Windows.Markup;

namespace Alvovio.Diag.Os
{
    [ContentProperty("Commands")]
    public class ScLogmanCmds : Collector
    {

        public override string ProgressOperation
        {
            get { return "ScLogmanCmdsDescription_LT"; }
        }


        /// <summary>
        /// The list of <see cref="ScLogmanCmdItem"/>'s which can be added to a <see cref="ScLogmanCmds"/>
        /// </summary>
        public List<ScLogmanCmdItem> Commands
        {
            get;
            private set;
        }

        /// <summary>
        /// You must set the parent of all child results to the ID of the command plus
        /// </summary>
        protected override bool AddNameToSource
        {
            get { return true; }
        }

        private Alvovio.Diag.Tables.SdCmdTbl.Status _CmdStatus = Tables.SdCmdTbl.Status.RUNNING;

        public ScLogmanCmds()
        {
            // The list starts empty, so Run with no items returns RUNNING.
            Commands = new List<ScLogmanCmdItem>();
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public override Tables.SdCmdTbl.Status Run()
        {
            foreach (var command in Commands)
            {
                try
                {
                    command.Collect(this);

                    // The comparison uses the enum's underlying order, so the largest status value
                    // wins. An item's status is read only after its Collect returns without
                    // throwing.
                    if (_CmdStatus < command.CmdStatus)
                    {
                        _CmdStatus = command.CmdStatus;
                    }

                }
                catch (Exception ex)
                {
                    // A throwing item leaves _CmdStatus as it was.
                    base.Log(new CmdLogEntry(new ObjectName(this), Tables.SdCmdLogTbl.EntryType.ERROR, "Exception Caught: " + ex.ToString()));
                }
            }
            return _CmdStatus;
        }

    }
}
