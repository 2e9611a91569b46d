/*
 * Collector that queries WMI's Win32_VideoController class in root\cimv2 for the adapter whose
 * DeviceID is "VideoController1". It copies a fixed set of that adapter's properties into a
 * VideoController row, then writes a grid over the table sorted by name. Nearly every property is
 * stored in its text form; only ErrorCleared is converted, to a bool. Query and view run in one
 * transaction. A query failure is logged, while the view is still built and Run reports Complete.
 */
using System;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class ScVideoController : Collector
    {
        public override string ProgressOperation
        { get { return "ScVideoControllerDescription_LT"; } }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            CollectVideoControllers();
            CreateView();
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Complete;
        }
        private void CollectVideoControllers()
        {
           // A single row object is filled and written for each returned instance. A property that
           // is null on a later instance keeps the earlier instance's value.
           VideoController tblObj = new VideoController();

          
           try
           {
               ManagementScope mgmtScope = new ManagementScope(@"\\.\ROOT\cimv2");
               // The exact DeviceID match means any adapter with a different DeviceID is not
               // collected.
               ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_VideoController Where DeviceID=\"VideoController1\"");
               ManagementObjectSearcher objSharedData = new ManagementObjectSearcher(mgmtScope, objQuery);

               using (ManagementObjectCollection objColl = objSharedData.Get())
               {                   
                   foreach (ManagementObject mngObj in objColl)
                   {
                       if (mngObj["Name"] != null)
                       {
                           tblObj.Name = mngObj["Name"].ToString();
                       }
                       if (mngObj["Description"] != null)
                       {
                           tblObj.Description = mngObj["Description"].ToString();
                       }
                       if (mngObj["PNPDeviceID"] != null)
                       {
                           tblObj.PNPDeviceID = mngObj["PNPDeviceID"].ToString();
                       }
                       if (mngObj["AdapterCompatibility"] != null)
                       {
                           tblObj.AdapterCompatibility = mngObj["AdapterCompatibility"].ToString();
                       }
                       if (mngObj["AdapterDACType"] != null)
                       {
                           tblObj.AdapterDACType = mngObj["AdapterDACType"].ToString();
                       }
                       // Stored as the decimal text of WMI's byte count, with no unit conversion;
                       // for example, 1073741824 rather than 1 GB.
                       if (mngObj["AdapterRAM"] != null)
                       {
                           tblObj.AdapterRAM = mngObj["AdapterRAM"].ToString();
                       }
                       // Availability is a numeric WMI code stored as its digits, not mapped to a
                       // name.
                       if (mngObj["Availability"] != null)
                       {
                           tblObj.Availability = mngObj["Availability"].ToString();
                       }
                       if (mngObj["Caption"] != null)
                       {
                           tblObj.Caption = mngObj["Caption"].ToString();
                       }
                       // Resolutions are stored as plain numbers in text, for example "1920" and
                       // "1080".
                       if (mngObj["CurrentHorizontalResolution"] != null)
                       {
                           tblObj.CurrentHorizontalResolution = mngObj["CurrentHorizontalResolution"].ToString();
                       }
                       if (mngObj["CurrentVerticalResolution"] != null)
                       {
                           tblObj.CurrentVerticalResolution = mngObj["CurrentVerticalResolution"].ToString();
                       }
                       if (mngObj["DeviceID"] != null)
                       {
                           tblObj.DeviceID = mngObj["DeviceID"].ToString(); 
                       }
                       if (mngObj["VideoModeDescription"] != null)
                       {
                           tblObj.VideoModeDescription = mngObj["VideoModeDescription"].ToString();
                       }
                       if (mngObj["VideoProcessor"] != null)
                       {
                           tblObj.VideoProcessor = mngObj["VideoProcessor"].ToString();
                       }
                       if (mngObj["InstalledDisplayDrivers"] != null)
                       {
                           tblObj.InstalledDisplayDrivers = mngObj["InstalledDisplayDrivers"].ToString();
                       }
                       // Like Availability, LastErrorCode stays a number in text form.
                       if (mngObj["LastErrorCode"] != null)
                       {
                           tblObj.LastErrorCode = mngObj["LastErrorCode"].ToString();
                       }
                       if (mngObj["Status"] != null)
                       {
                           tblObj.Status = mngObj["Status"].ToString();
                       }
                       if (mngObj["StatusInfo"] != null)
                       {
                           tblObj.StatusInfo = mngObj["StatusInfo"].ToString();
                       }
                       if (mngObj["DriverVersion"] != null)
                       {
                           tblObj.DriverVersion = mngObj["DriverVersion"].ToString();
                       }
                       // Keeps WMI's datetime text; it is not parsed into a date.
                       if (mngObj["DriverDate"] != null)
                       {
                           tblObj.DriverDate = mngObj["DriverDate"].ToString();
                       }
                       // The value round-trips through text. A bool's ToString gives "True" or
                       // "False", which Convert.ToBoolean reads back. Any other text throws
                       // FormatException, which the catch logs.
                       if (mngObj["ErrorCleared"] != null)
                       {
                           tblObj.ErrorCleared = Convert.ToBoolean(mngObj["ErrorCleared"].ToString());
                       }
                       if (mngObj["ErrorDescription"] != null)
                       {
                           tblObj.ErrorDescription = mngObj["ErrorDescription"].ToString();
                       }                      
                       // Reached only after every field has been read. An exception while reading
                       // any field above ends the whole loop before this row is written.
                       tblObj.Write(Db);
                   }
               }
            }
            catch (Exception e)
            {
                e.ReportTo(ReportException.To.Log, Db);
            }
        }

        private void CreateView()
        {
            // The Sql object is disposed once the grid has been written.
            using (Sql setSql = new Sql(Db, VideoControllerTbl.ToString()))
            {
                // This column list mirrors the properties read in CollectVideoControllers, one for
                // one. A new property needs both an assignment there and a field here to be shown.
                setSql.AddFields(   VideoControllerTbl.Name_LTH,VideoControllerTbl.Description_LTH,
                                    VideoControllerTbl.PNPDeviceID_LTH,VideoControllerTbl.AdapterCompatibility_LTH,
                                    VideoControllerTbl.AdapterDACType_LTH,VideoControllerTbl.AdapterRAM_LTH,
                                    VideoControllerTbl.Availability_LTH,VideoControllerTbl.Caption_LTH,
                                    VideoControllerTbl.CurrentHorizontalResolution_LTH,VideoControllerTbl.CurrentVerticalResolution_LTH,
                                    VideoControllerTbl.DeviceID_LTH,VideoControllerTbl.VideoModeDescription_LTH,
                                    VideoControllerTbl.VideoProcessor_LTH,VideoControllerTbl.InstalledDisplayDrivers_LTH,
                                    VideoControllerTbl.LastErrorCode_LTH,VideoControllerTbl.Status_LTH,
                                    VideoControllerTbl.StatusInfo_LTH,VideoControllerTbl.DriverVersion_LTH,
                                    VideoControllerTbl.DriverDate_LTH,VideoControllerTbl.ErrorCleared_LTH,
                                    VideoControllerTbl.ErrorDescription_LTH);
                setSql.AddOrderBy(VideoControllerTbl.Name_LTH, SqlInst.OrderBy.Ascending);
                // The grid, sorted by adapter name, is registered under
                // Hardware_LT\VideoController_LT.
                SdvView grid = new ScGridView(setSql, new ObjectName(), "Hardware_LT\\VideoController_LT");
                grid.Write(Db);
            }
        }

    }
}
