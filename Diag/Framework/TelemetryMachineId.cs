/*
 * Provides a per-machine identifier kept in the registry as the MachineId value under
 * Software\Alvovio\SymHelp. Get checks HKLM, then HKCU, and records in _IsKeyPresent where the
 * value was found. The read then uses that hive, so IsMachineIdPresent must run before
 * GetMachineId(string). When neither hive has the value, a new GUID is stored in HKLM, or in HKCU
 * if HKLM cannot be written.
 */
using System;
using Microsoft.Win32;

namespace Alvovio.Diag.Framework
{    
    class TelemetryMachineId
    {
        const string RegPath = @"Software\Alvovio\SymHelp";
        const string MachineIdValueName = "MachineId";
        enum KeyPresent { NotPresent = 0, PresentHklm, PresentHkcu }
        /// <summary>
        /// Set by IsMachineIdPresent and read by GetMachineId(string) to choose the hive.
        /// </summary>
        KeyPresent _IsKeyPresent;

        //main func for the class
        static internal string Get()
        {                                                
            // Uses a fresh instance on each call, so no state carries over between calls.
            TelemetryMachineId _tm = new TelemetryMachineId();
            return _tm.GetMachineId();
        }

        /// <summary>
        /// The new GUID is also returned when it could not be stored in either hive, or when an
        /// existing value cannot be read; in that case it is not written anywhere.
        /// </summary>
        string GetMachineId()
        {
            //generate new guid ahead first
            //just in case we need to write this id to regkey in the later steps
            string machineId = SdGuid.Guid();

            //verify if MachineId key exist               
            if (IsMachineIdPresent() == KeyPresent.NotPresent)
            {
                CreateMachineId(machineId);
            }
            else
            {
                machineId = GetMachineId(machineId);      
            }            
            
            return machineId;
        }

        /// <summary>
        /// HKLM takes precedence when both hives hold the value.
        /// </summary>
        KeyPresent IsMachineIdPresent()
        {
            _IsKeyPresent = KeyPresent.NotPresent;
            //firts test HKLM
            if (IsMachineIdPresent(Microsoft.Win32.Registry.LocalMachine))
            {
                //key present and save it for update later
                _IsKeyPresent = KeyPresent.PresentHklm;
            }
            else 
            {
                if (IsMachineIdPresent(Microsoft.Win32.Registry.CurrentUser))
                {
                    _IsKeyPresent = KeyPresent.PresentHkcu;
                }            
            }   
            
            return _IsKeyPresent;                        
        }

        /// <summary>
        /// Matches the value name with case-sensitive Equals against the key's value names; a
        /// missing key or any registry error counts as absent.
        /// </summary>
        bool IsMachineIdPresent(RegistryKey key)
        {            
            bool isPresent = false;
            try
            {
                using (RegistryKey rk = key.OpenSubKey(RegPath))
                {
                    if (rk != null)
                    {
                        foreach (string value in rk.GetValueNames())
                        {
                            if (value.Equals(MachineIdValueName))
                            {
                                isPresent = true;
                                break;
                            }
                        }
                    }
                }
            }//try
            catch
            {
            }

            return isPresent;
        }
        /// <summary>
        /// If the key or the value cannot be opened or converted to text, the exception is
        /// swallowed and the GUID passed in is returned. The key is closed whether or not the read
        /// succeeded.
        /// </summary>
        string GetMachineId(string machineId)
        {
            string value = machineId;            
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;                        
            if (_IsKeyPresent == KeyPresent.PresentHkcu)
            {
                rk = Microsoft.Win32.Registry.CurrentUser;                            
            }

            RegistryKey key = null;
            try
            {
                key = rk.OpenSubKey(RegPath);                                
                value = key.GetValue(MachineIdValueName).ToString();
            }//try
            catch
            {
            }   
                            
            if(key != null)
            {
                key.Close();
            }            
            return value;
        }

        /// <summary>
        /// HKCU is tried only when writing to HKLM fails, which is commonly a matter of access
        /// rights.
        /// </summary>
        void CreateMachineId(string machineId)
        {
            //prefer to use HKLM if not found then use HKCU
            if (!CreateMachineId(Microsoft.Win32.Registry.LocalMachine, machineId))
            {
                CreateMachineId(Microsoft.Win32.Registry.CurrentUser, machineId);
            }
        }
        
        //must use SubKey and machineId must already be assigned to write to the keys
        bool CreateMachineId(RegistryKey key, string machineId)
        {
            // CreateSubKey opens or creates the path for writing. True is returned only if
            // SetValue completed, and the key is closed in either case.
            bool isCreated = false;
            RegistryKey rk = null;
            try
            {
                rk = key.CreateSubKey(RegPath);                               
                rk.SetValue(MachineIdValueName, machineId);
                isCreated = true;
            }//try
            catch
            {
            }

            if (rk != null)
            {
                rk.Close();
            }

            return isCreated;
        }
    }
}
