/*
 * Collector that reads the local machine's restore points from the WMI SystemRestore class in
 * root\default and writes one table row per point. It then defines a grid over that table sorted
 * by sequence number. Collection and view both run inside one transaction. A WMI failure is logged
 * to the database, and the view is still created over whatever rows were written.
 */
using System;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class ScSystemRestore : Collector
    {
        public override string ProgressOperation
        { get { return "ScSystemRestoreDescription_LT"; } }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            CollectSystemRestorePoint();
            CreateView();
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Complete;
        }
        private void CollectSystemRestorePoint()
        {
           // One row object is reused for every restore point. A property that is null on a later
           // point therefore keeps the value written for the previous one.
           SystemRestore tblObj = new SystemRestore();
          
           try
           {
               ManagementScope mgmtScope = new ManagementScope(@"\\localhost\root\default");
               ManagementPath mgmtPath = new ManagementPath("SystemRestore");
               ObjectQuery objQuery = new ObjectQuery("select Description, CreationTime, EventType, RestorePointType, SequenceNumber FROM SystemRestore");
               using (var objSearcher = new ManagementObjectSearcher(mgmtScope, objQuery))
               {
                   using (ManagementObjectCollection objColl = objSearcher.Get())
                    {
                        if (objColl != null && objColl.Count > 0)
                        {                           
                            foreach (ManagementObject mngObj in objColl)
                            {
                                if (mngObj["Description"] != null)
                                {
                                    tblObj.Description = mngObj["Description"].ToString();
                                }

                                if (mngObj["CreationTime"] != null)
                                {
                                    // Kept as the text WMI returns; no date parsing happens here.
                                    tblObj.CreationTime = mngObj["CreationTime"].ToString();
                                }
                                if (mngObj["EventType"] != null)
                                {
                                    // The cast does not check the number against the enum's
                                    // members, so an undefined code is stored as its raw value.
                                    tblObj.EventType = (SystemRestoreTbl.EventType)Convert.ToInt32(mngObj["EventType"]);
                                }
                                if (mngObj["RestorePointType"] != null)
                                {
                                    tblObj.RestorePointType = (SystemRestoreTbl.RestorePointType)Convert.ToInt32(mngObj["RestorePointType"].ToString()); 
                                }
                                if (mngObj["SequenceNumber"] != null)
                                {
                                    tblObj.SequenceNumber = Convert.ToInt32(mngObj["SequenceNumber"].ToString());
                                }                                
                                tblObj.Write(Db);
                            }
                        }
                    }
               }
            }
            catch (Exception e)
            {
                // Errors are only logged; Run still builds the view and reports Complete.
                e.ReportTo(ReportException.To.Log, Db);
            }
        }
        private void CreateView()
        {
            Sql setSql = new Sql(Db, SystemRestoreTbl.ToString());
            setSql.AddFields(   SystemRestoreTbl.Description_LTH,SystemRestoreTbl.CreationTime_LTH,
                                SystemRestoreTbl.EventTypeI, SystemRestoreTbl.EventType_LTH,
                                SystemRestoreTbl.RestorePointTypeI, SystemRestoreTbl.RestorePointType_LTH,
                                SystemRestoreTbl.SequenceNumber_LTH);
            // Rows appear in the order of their sequence numbers, lowest first.
            setSql.AddOrderBy(SystemRestoreTbl.SequenceNumber_LTH, SqlInst.OrderBy.Ascending);
            SdvView grid = new ScGridView(setSql, new ObjectName(), "Os_LT\\EventViewer_LT\\SystemRestorePoint_LT");
            grid.Write(Db);
        }

    }
}
