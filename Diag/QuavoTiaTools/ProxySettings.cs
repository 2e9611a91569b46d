/*
 * Reads and toggles the current user's Internet Explorer proxy settings. GetProxySettings asks the
 * system proxy about a fixed address, GetProxyByPassList reads the ProxyOverride registry value,
 * and both DisableProxy and EnableProxy go through SetProxy, which writes the ProxyEnable DWORD
 * under HKCU. Registry failures are logged and reported as false or as an empty-list marker.
 */
using Microsoft.Win32;
using Alvovio.Diag.Tables;
using System;
namespace Alvovio.Diag.QuavoTiaTools
{
    class ProxySettings
    {
        private const string IESettingRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings";
        private const string ByPassRegKey = "ProxyOverride";
        private const string ProxySetRegKey = "ProxyEnable";
        public string ProxySettingRegLocation
        {
            get
            {
                return @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\Connections\";
            }
        }
        public string GetProxySettings()
        {
            string proxyAdd;
            var uri = new Uri("http://www.selsarex.com");
            var proxyConnection = System.Net.WebRequest.GetSystemWebProxy();
            // When the system proxy bypasses the address the NoProxy_LT marker is returned;
            // otherwise the proxy URI used for it is returned as text.
            if (proxyConnection.IsBypassed(uri))
            {
                proxyAdd = "NoProxy_LT";
            }
            else
            {
                proxyAdd = proxyConnection.GetProxy(uri).OriginalString;
            }

            return proxyAdd;
        }

        public string GetProxyByPassList()
        {
            try
            {
                using (var iESettingReg = Registry.CurrentUser.OpenSubKey(IESettingRegPath))
                {
                    // A missing settings key, a missing ProxyOverride value or an error all return
                    // the ByPassListEmpty_LT marker.
                    if (iESettingReg == null)
                        return "ByPassListEmpty_LT"; 
                    if (Array.IndexOf(iESettingReg.GetValueNames(), ByPassRegKey) > -1)
                    {
                       return iESettingReg.GetValue(ByPassRegKey).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }
            return "ByPassListEmpty_LT"; 
        }

        public bool DisableProxy()
        {                    
            // Reads as GetProxySettings() == "NoProxy_LT": with no proxy in use it returns true
            // without touching the registry, otherwise it clears ProxyEnable.
            return !(GetProxySettings() != "NoProxy_LT") || SetProxy(false);
        }

        public bool EnableProxy()
        {
            return SetProxy(true);
        }

        private bool SetProxy(bool value)
        {
            try
            {
                using (var iESettingReg = Registry.CurrentUser.OpenSubKey(IESettingRegPath,true))
                {
                    if (iESettingReg == null)
                        return false;
                   
                    // On major version 5, disabling deletes the ProxyServer value instead of
                    // writing ProxyEnable; DeleteValue with true throws if the value is absent,
                    // and the catch turns that into false.
                    if ((AgentScripts.GetWindowsMajorVersion() == 5) && (!value))
                    {
                        iESettingReg.DeleteValue("ProxyServer",true);
                        return true;
                    }

                    if (Array.IndexOf(iESettingReg.GetValueNames(), ProxySetRegKey) == -1)
                    {
                        iESettingReg.CreateSubKey(ProxySetRegKey);
                    }

                    // The flag becomes DWORD 1 to enable or 0 to disable.
                    iESettingReg.SetValue(ProxySetRegKey, Convert.ToInt32(value), RegistryValueKind.DWord);

                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }
            return false;
        }    
    
    }
}
