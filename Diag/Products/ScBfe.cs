/*
 * Collects data about the BFE service: first its service entry through ScServices under the name
 * "BFEService", then its Services\BFE registry key from the 64-bit view. Both steps share one try,
 * so an exception in the first step skips the second. On an exception, the message, source and
 * stack trace are shown in a message box and logged as an error, and Run returns Failed.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Products
{
    public class ScBfe : Collector
    {
		public override string ProgressOperation
		{
			get { return "ScBfe_LT"; }
		}

		//-------------------------
        public ScBfe()
        {
        }

        //-------------------------
        public override Tables.SdCmdTbl.Status Run()
        {
            try
            {
                new ScServices( BFEService.CurrentServices ).DirectCmd(new ObjectName( this ), "BFEService", null);
                var regCollector = new RegistryCollector( this );
                regCollector.CollectKey( "HKLM\\SYSTEM\\CurrentControlSet\\Services\\BFE",
                                          SystemView.Bit64, ScRegKey.CollectType.NormalKey,
                                          true );

                return Status.Complete;
            }
            catch( Exception ex )
            {
                var msg =
                    ex.Message
                    + "\n" + ex.Source
                    + "\n" + ex.StackTrace;
                SdMessageBox.Show("in scan catch = " + msg);
                Log( new Tables.CmdLogEntry( new ObjectName( this ), Diag.Tables.SdCmdLogTbl.EntryType.Error, "ScBfeService exception: \n" + msg ) );
                return Status.Failed;
            }
        }
    }
}
