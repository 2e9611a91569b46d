/*
 * Collector that records pending file rename and delete operations and Windows Update
 * reboot-required entries as rows of PendingUpdatesTbl. It then writes two grids that split those
 * rows by whether Destination is empty. Run creates the table before either parser, since both
 * write rows into it. An exception escaping any step rolls the transaction back and returns
 * Aborted, but both parsers catch exceptions inside their own try blocks, so those failures do not
 * abort the run.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class ScPendingUpdates : Collector
    {
        public override string ProgressOperation
            { get { return "ScPendingUpdatesDescription_LT"; } }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            try
            {
                PendingUpdatesTbl  tbl = new PendingUpdatesTbl();  
                new CreateDb(Db).TableCreate(tbl);
                ParseFileRenameRegistry();
                ParseAutoUpdate();
                WriteView();
                Sql.TransactionEnd(Db);
                return SdCmdTbl.Status.Complete;
            }
            catch (Exception ) 
            {
            }
            Sql.TransactionRollBack(Db);
            return SdCmdTbl.Status.Aborted;
      
        }
        private void ParseFileRenameRegistry()
        {
            RegistryCollector regColl = new RegistryCollector(this);
            try
            {
                long regID = regColl.CollectValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager",
                                                  "PendingFileRenameOperations", SystemView.x32on32);
                StRegValue val = StRegValue.Lookup(Db, regID);            
                
                // When the value is absent, no row is written. A failing read or lookup instead
                // lands in the catch below, which records a placeholder row.
                if (val.IsPresent())
                {
                    String[] substrings = val.MultiString;

                    if (substrings == null || substrings.Length == 0)
                    {
                        CreatePendingUpdate("", "", "PendingFileRenameOperations value is empty");
                    }
                    else
                    {
                        // The multi-string value holds source/destination pairs read two at a
                        // time. For example, ["a","b","c",""] gives a to b as "Update source
                        // file", and c with an empty destination as "Delete source". With an odd
                        // count, the last substrings[i+1] throws, and the catch adds its row after
                        // the pairs already written.
                        for (int i = 0; i < substrings.Length; i += 2)
                        {
                            CreatePendingUpdate(substrings[i], substrings[i+1],"");
                        }
                    }
                }
            }
            catch (Exception )
            {
                CreatePendingUpdate("", "", "PendingFileRenameOperations value is not present"); 
            }
        
        }
        
        private void ParseAutoUpdate()
        {
            RegistryCollector regColl = new RegistryCollector(this);
            try
            {
                List<long> regIds = new List<long>();
                // A nonzero return is required before the ids are read. Each value name under
                // RebootRequired becomes a Destination, so these rows appear in the PendingReboot
                // grid.
                if (regColl.CollectKeyValues(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired",
                                             SystemView.x32on32, out regIds) != 0)
                {
                    if (regIds.Count > 0)
                    {
                        foreach (long id in regIds)
                        {
                            StRegValue val = StRegValue.Lookup(Db, id);
                            CreatePendingUpdate("", val.Name, "Application requires reboot");
                        }
                    }
                }
            }
            catch (Exception )
            {

            }
        }        
        /// <summary>
        /// An explicit UpdateType wins. Otherwise a non-empty Destination means "Update source
        /// file" and an empty one means "Delete source"; for example, ("x", "", "") is stored as
        /// "Delete source".
        /// </summary>
        private void CreatePendingUpdate(String Source, String Destination, String UpdateType)
        {
            String sUpdateType = "";
            if (UpdateType.Length > 0)
                sUpdateType = UpdateType;
            else if (Destination.Length > 0)
                sUpdateType = "Update source file";
            else
                sUpdateType = "Delete source";

            (new PendingUpdates(Source, Destination, sUpdateType)).Write(Db);
        }
        private void WriteView()
        {
            Sql setSql = new Sql(Db, PendingUpdatesTbl.ToString());
            setSql.AddFields(PendingUpdatesTbl.Source_LTH,PendingUpdatesTbl.Destination_LTH,PendingUpdatesTbl.UpdateType_LTH);
            // Rows with an empty Destination: the deletes, plus the placeholder rows from
            // ParseFileRenameRegistry, which also have empty destinations.
            setSql.Where.And(PendingUpdatesTbl.Destination_LTH,SqlWhere.Operator.IsEqual,"");
            SdvView grid = new ScGridView(setSql, new ObjectName(this), "Os_LT\\ScheduledTasksPendingChanges_LT\\PendingDelete_LT");
            grid.Write(Db);
          
            Sql setSql2 = new Sql(Db, PendingUpdatesTbl.ToString());
            setSql2.AddFields(PendingUpdatesTbl.Source_LTH, PendingUpdatesTbl.Destination_LTH, PendingUpdatesTbl.UpdateType_LTH);
            // Rows with any Destination: the rename pairs and the reboot-required value names.
            setSql2.Where.And(PendingUpdatesTbl.Destination_LTH, SqlWhere.Operator.IsNotEqual, "");
            SdvView grid2 = new ScGridView(setSql2, new ObjectName(this), "Os_LT\\ScheduledTasksPendingChanges_LT\\PendingReboot_LT");
            grid2.Write(Db);
            

        }
    }
}
