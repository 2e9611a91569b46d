/*
 * A collector that records every value under the HKCU, HKLM and HKCR registry roots through a
 * RegistryCollector bound to this collector. It returns Success when all three roots are read. Any
 * exception shows a message box, logs a script error with message, source and stack trace, and
 * returns CommandFailure.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Reporting;


namespace Alvovio.Diag.Products
{
    public class ScGenericInvestigator : Collector
    {
        public ScGenericInvestigator()
        {

        }

        override public SdCmdTbl.Status Run() 
        {
            
            try
            {
                RegistryCollector collector = new RegistryCollector(this);

                // The roots are read in this order; an exception while reading one jumps straight
                // to the catch, so later roots in the list are not read.
                collector.CollectKey("HKCU", SystemView.Default, ScRegKey.CollectType.AllValues);
                collector.CollectKey("HKLM", SystemView.Default, ScRegKey.CollectType.AllValues);
                collector.CollectKey("HKCR", SystemView.Default, ScRegKey.CollectType.AllValues);

                return SdCmdTbl.Status.Success;
            }

            catch (Exception e)
            {
                string errMsg = e.Message + "\n" + e.Source + "\n" + e.StackTrace;
                
                SdMessageBox.Show("in scan catch = " + errMsg);
                base.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.ScriptError, "ScBfeService exception: \n" + errMsg));
                return SdCmdTbl.Status.CommandFailure;
            }
        }
    }
}
