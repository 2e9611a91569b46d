/*
 * Works with System Restore through the WMI SystemRestore class in root\default.
 * ValidateLastRestorePoint checks whether the newest restore point carries this tool's
 * description. CreateRestorePoint enables System Restore on the system drive when the registry
 * shows it off, then creates a restore point with that description.
 */
using Alvovio.Diag.Framework.Win;
using System.Management;
using Alvovio.Diag.Tables;
using EventType = Alvovio.Diag.Tables.SystemRestoreTbl.EventType;
namespace Alvovio.Diag.QuavoTiaTools
{
    internal class SystemRestore
    {
        private static string RestorePointDescription = "Selsarex Diagnostics Tool";
        
        public static bool ValidateLastRestorePoint()
        {
            var scope = new ManagementScope("\\\\localhost\\root\\default");            //creating class instance
            ManagementPath path = new ManagementPath("SystemRestore");
            ObjectGetOptions options = new ObjectGetOptions();
            ManagementClass proc = new ManagementClass(scope, path, options);
            ManagementBaseObject outParamsForEnum = null;
            ManagementObjectCollection.ManagementObjectEnumerator querries = null;

            // Up to three attempts, waiting one second after each failure; after the third failure
            // the result is false.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    using (var instances = proc.GetInstances())
                    {
                        querries = instances.GetEnumerator();
                    }
                    // Keeps the last instance the enumerator yields, which is the one compared;
                    // with no instances it stays null and the Description lookup throws, using up
                    // an attempt.
                    while (querries.MoveNext())
                    {
                        outParamsForEnum = querries.Current;
                    }
                    return outParamsForEnum["Description"].ToString().Equals(RestorePointDescription);
                }
                catch (System.Exception ex)
                {
                    System.Threading.Thread.Sleep(1000);
                    LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                }
            }
            
            return false;
        }

        public static bool CreateRestorePoint()
        {                                
            var scope = new ManagementScope("\\\\localhost\\root\\default");            //creating class instance
            ManagementPath path = new ManagementPath("SystemRestore");
            ObjectGetOptions options = new ObjectGetOptions();
            ManagementClass proc = new ManagementClass(scope, path, options);
            ManagementBaseObject outParams;
            var srControl = true;
            // Windows major version 5 or earlier reads the DisableSR value, later versions
            // RPSessionInterval; a null result leaves srControl true, so Enable is called.
            var SRVal = RegKey.Open(RegHive.HkeyLocalMachine).OpenSubkey("Software\\Microsoft\\Windows NT\\CurrentVersion\\SystemRestore").GetValue(AgentScripts.GetWindowsMajorVersion() <= 5 ? "DisableSR" : "RPSessionInterval");
            if(SRVal != null)
            {
                // srControl means restore must be enabled first: DisableSR equal to 1 on older
                // versions, or RPSessionInterval equal to 0 on newer ones.
                srControl = (AgentScripts.GetWindowsMajorVersion() <= 5 ? SRVal.IntValue == 1 : SRVal.IntValue == 0); 
            }
            
            if (srControl)
            {
                outParams = proc.GetMethodParameters("Enable");
                outParams["Drive"] = System.Environment.GetEnvironmentVariable("SystemDrive");
                outParams["WaitTillEnabled"] = true;
                // A nonzero ReturnValue from Enable ends with false before any restore point is
                // attempted.
                if (System.Convert.ToInt32(proc.InvokeMethod("Enable", outParams, null)["ReturnValue"]) != 0)
                    return false;                
            }

            outParams = proc.GetMethodParameters("CreateRestorePoint");
            outParams["Description"] = RestorePointDescription;
            outParams["RestorePointType"] = 0;            // application install
            outParams["EventType"] = (int)EventType.BEGIN_SYSTEM_CHANGE;
            
            // Unlike ValidateLastRestorePoint, registry and WMI exceptions here are not caught and
            // reach the caller; true means CreateRestorePoint returned 0.
            return System.Convert.ToInt32(proc.InvokeMethod("CreateRestorePoint", outParams, null)["ReturnValue"]) == 0;

        }
    }
}
