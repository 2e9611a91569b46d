/*
 * Builds the registry keys and values that the Base Filtering Engine service is expected to have.
 * The constructor records the OS type and architecture once. GetOsSpecificBfeKeys then returns a
 * sorted map from each key path, relative to the Services key, to the values that key should hold.
 * Only the ImagePath value changes with the OS type; every other value is the same on every OS.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using Alvovio.Diag.Products.Product;
using OsType = Alvovio.Diag.Framework.SdOs.OsType;
using OsArchitecture = Alvovio.Diag.Framework.SdOs.OsArchitecture;

namespace Alvovio.Diag.Products.ProductRegEntries
{
    /// <summary>
    /// The keys and values of the Base Filtering Engine service under
    /// HKLM\System\CurrentControlSet\Services, as Windows installs them for the given OS.
    /// </summary>
    class BaseBfeRegistryEntries
    {
        /// <summary>
        /// Both fields are set once in the constructor and are readonly, so one instance always
        /// describes one OS and architecture.
        /// </summary>
        protected readonly OsType _OsType;
        protected readonly OsArchitecture _OsArchitecture;

        public BaseBfeRegistryEntries(OsType inOsType, OsArchitecture inOsArchitecture)
        {
            _OsType = inOsType;
            _OsArchitecture = inOsArchitecture;
        }

        /// <summary>
        /// Key path relative to the Services key, with the values that key must hold. Windows 10
        /// and later run BFE in the LocalServiceNoNetworkFirewall service group.
        /// </summary>
        protected SortedDictionary<string, List<RegEntry>> GetOsSpecificBfeKeys()
        {
            // For example, with OsType.Win10 the group is "LocalServiceNoNetworkFirewall", so
            // ImagePath becomes "%systemroot%\system32\svchost.exe -k
            // LocalServiceNoNetworkFirewall". The upper bound also sends OsX and any later enum
            // value to "LocalServiceNoNetwork".
            string group = (_OsType >= OsType.Win10 && _OsType < OsType.OsX) ? "LocalServiceNoNetworkFirewall" : "LocalServiceNoNetwork";
            // "BFE" is a prefix of "BFE\Parameters", so it sorts first, and a caller walking the
            // map meets the parent key before its subkey.
            return new SortedDictionary<string, List<RegEntry>>
            {
                {
                    "BFE", new List<RegEntry>
                    {
                        new RegEntry("DisplayName", RegistryValueKind.String, @"@%SystemRoot%\system32\bfe.dll,-1001"),
                        new RegEntry("Description", RegistryValueKind.String, @"@%SystemRoot%\system32\bfe.dll,-1002"),
                        new RegEntry("ImagePath", RegistryValueKind.ExpandString, @"%systemroot%\system32\svchost.exe -k " + group),
                        new RegEntry("ObjectName", RegistryValueKind.String, @"NT AUTHORITY\LocalService"),
                        new RegEntry("ErrorControl", RegistryValueKind.DWord, 1),
                        new RegEntry("Start", RegistryValueKind.DWord, 2),
                        new RegEntry("Type", RegistryValueKind.DWord, 0x20),
                        new RegEntry("ServiceSidType", RegistryValueKind.DWord, 1),
                        new RegEntry("RequiredPrivileges", RegistryValueKind.MultiString, new[] { "SeAuditPrivilege", "SeChangeNotifyPrivilege", "SeImpersonatePrivilege" })
                    }
                },
                {
                    @"BFE\Parameters", new List<RegEntry>
                    {
                        new RegEntry("ServiceDll", RegistryValueKind.ExpandString, @"%SystemRoot%\System32\bfe.dll")
                    }
                }
            };
        }
    }
}
