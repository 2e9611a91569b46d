/*
 * Works out the Windows edition name, a numeric edition id and whether the machine is a server,
 * caching them in static fields shared by all instances. Each getter calls SetOsProductEdition,
 * which does nothing once _IsServer is non-null. Otherwise it fills an OSVERSIONINFOEX through
 * GetVersionEx, checks the Small Business suite bits, then picks a helper by the major version
 * from Environment.OSVersion. The helpers return the edition string and set _IsServer as a side
 * effect; the one for versions 6 and 10 also fills _EditionId from GetProductInfo. The constructor
 * clears _IsServer and _EditionId, so a new instance makes the next getter recompute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Alvovio.Diag.Os
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    class SdSystemEdition
    {
        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref ScSdSystem.OSVERSIONINFOEX osVersionInfo);

        [DllImport("kernel32.dll")]
        static extern bool GetProductInfo(
            int dwOSMajorVersion,
            int dwOSMinorVersion,
            int dwSpMajorVersion,
            int dwSpMinorVersion,
            out int pdwReturnedProductType);

        // OSVersionInfo.wProductType
        internal const int VER_NT_WORKSTATION = 1;
        internal const int VER_NT_DOMAIN_CONTROLLER = 2;
        internal const int VER_NT_SERVER = 3;

        // OSVersionInfo.wSuiteMask
        internal const int VER_SUITE_SMALLBUSINESS = 0x00000001;
        /// <summary>
        /// Suite-mask flags are tested one bit at a time as (mask &amp; flag) == flag.
        /// </summary>
        internal const int VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020;
        internal const int VER_SUITE_ENTERPRISE = 0x00000002;
        internal const int VER_SUITE_TERMINAL = 0x00000010;
        internal const int VER_SUITE_DATACENTER = 0x00000080;
        internal const int VER_SUITE_SINGLEUSERTS = 0x00000100;
        internal const int VER_SUITE_PERSONAL = 0x00000200;
        internal const int VER_SUITE_BLADE = 0x00000400;

        /// <summary>
        /// Null means not yet computed; SetOsProductEdition tests it as the cache flag.
        /// </summary>
        static bool? _IsServer;
        /// <summary>
        /// Stays 0 unless the Small Business branch or the version 6/10 helper sets it, so for
        /// versions 4 and 5 GetEditionId returns 0.
        /// </summary>
        static int _EditionId;
        /// <summary>
        /// Null until the first computation, then one of the helpers' strings or empty.
        /// </summary>
        static string _Edition;

        internal SdSystemEdition()
        {
            // Instance construction resets shared static state, forcing the next getter on any
            // instance to recompute.
            _IsServer = null;
            _EditionId = 0;
        }

        public Int32 GetEditionId()
        {
            SetOsProductEdition();
            return _EditionId;
        }

        public bool GetIsServer()
        {
            SetOsProductEdition();
            // Never null here, because SetOsProductEdition assigns true before it can return.
            return _IsServer.Value;
        }

        public string GetEditionString()
        {
            SetOsProductEdition();
            return _Edition;
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        void SetOsProductEdition()
        {
            if (_IsServer != null) return;

            // Server is the default. It stays true when GetVersionEx fails, when the major version
            // is not handled, and for Small Business Server; the helpers lower it for workstation
            // editions.
            _IsServer = true;

            var osVersionInfo = new ScSdSystem.OSVERSIONINFOEX();
            var osInfo = Environment.OSVersion;
            // GetVersionEx reads this size field to know which structure layout it was given, so
            // it must be set before the call.
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(ScSdSystem.OSVERSIONINFOEX));
            if (GetVersionEx(ref osVersionInfo))
            {
                // Both bits must be set. A mask of 0x21 gives Small Business Server with id 9,
                // while 0x01 alone falls through to the version checks.
                if ((osVersionInfo.wSuiteMask & VER_SUITE_SMALLBUSINESS) == VER_SUITE_SMALLBUSINESS &&
                    (osVersionInfo.wSuiteMask & VER_SUITE_SMALLBUSINESS_RESTRICTED) == VER_SUITE_SMALLBUSINESS_RESTRICTED)
                {
                    _EditionId = 9;
                    _Edition = "Small Business Server";
                    return;
                }

                // The branch uses the major version from Environment.OSVersion, not the one
                // GetVersionEx wrote into the structure.
                switch (osInfo.Version.Major)
                {
                    case 4: // NT4
                        _Edition = OsProductEdition4(osVersionInfo);
                        return;
                    case 5: // Windows XP, 2000, and so on 
                        _Edition = OsProductEdition5(osInfo, osVersionInfo);
                        return;
                    case 6: // Windows Vista, 7, 8
                    case 10: // Windows 10
                    {
                            _Edition = OsProductEdition6(osInfo, osVersionInfo);
                            return;
                        }
                }
            }
            // Reached when GetVersionEx fails or the major version is not 4, 5, 6 or 10.
            _Edition = "";
        }

        string OsProductEdition4(ScSdSystem.OSVERSIONINFOEX osVersionInfo)
        {
            // Any product type other than workstation, domain controller included, counts as a
            // server.
            if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
            {
                _IsServer = false;
                return "Workstation";
            }
            _IsServer = true;
            return "Server";
        }

        /// <summary>
        /// A server product type with a nonzero minor version takes the last branch, as does every
        /// other product type, domain controller included.
        /// </summary>
        string OsProductEdition5(OperatingSystem osInfo, ScSdSystem.OSVERSIONINFOEX osVersionInfo)
        {
            if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
            {
                _IsServer = false;
                // A workstation with the personal suite bit is Home Edition; every other
                // workstation is Professional.
                if ((osVersionInfo.wSuiteMask & VER_SUITE_PERSONAL) == VER_SUITE_PERSONAL)
                {
                    return "Home Edition";
                }
                else
                {
                    return "Professional";
                }
            }
            else if (osVersionInfo.wProductType == VER_NT_SERVER && osInfo.Version.Minor == 0)
            {
                _IsServer = true;
                if (osInfo.Version.Minor == 0)
                {
                    // Checked in order, so a mask with both the datacenter and enterprise bits
                    // reads as Datacenter Server.
                    if ((osVersionInfo.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                    {
                        return "Datacenter Server";
                    }
                    else if ((osVersionInfo.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                    {
                        return "Advanced Server";
                    }
                    else
                    {
                        return "Server";
                    }
                }
            }
            else
            {
                _IsServer = true;
                // The first match wins, in the order datacenter, enterprise, blade. For example, a
                // mask of 0x402 has the enterprise and blade bits and gives Enterprise Edition.
                if ((osVersionInfo.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                {
                    return "Datacenter Edition";
                }
                else if ((osVersionInfo.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                {
                    return "Enterprise Edition";
                }
                else if ((osVersionInfo.wSuiteMask & VER_SUITE_BLADE) == VER_SUITE_BLADE)
                {
                    return "Web Edition";
                }
                else
                {
                    return "Standard Edition";
                }
            }
            return "";
        }

        string OsProductEdition6(OperatingSystem osInfo, ScSdSystem.OSVERSIONINFOEX osVersionInfo)
        {
            _IsServer = true;
            // Service pack numbers are passed as 0, and the returned product type goes straight
            // into _EditionId for GetEditionId.
            GetProductInfo(osInfo.Version.Major, osInfo.Version.Minor, 0, 0, out _EditionId);
            // The cast to uint lets 0xABCDABCD, which is above int.MaxValue, serve as a case
            // label.
            switch ((uint)_EditionId)
            {
                case 0x00000000: return "Unknown Edition";
                // Workstation editions go through IsWS to clear _IsServer; server editions return
                // directly and keep it true.
                case 0x00000001: return IsWS("Ultimate");
                case 0x00000002: return IsWS("Home Basic");
                case 0x00000003: return IsWS("Home Premium");
                case 0x00000004: return IsWS("Enterprise");
                case 0x00000005: return IsWS("Home Basic N");
                case 0x00000006: return IsWS("Business");
                case 0x00000007: return "Server Standard Full Installation";
                case 0x00000008: return "Server Datacenter Full Installation";
                case 0x00000009: return "Small Business Server";
                case 0x0000000A: return "Server Enterprise Full Installation";
                case 0x0000000B: return IsWS("Starter");
                case 0x0000000C: return "Server Datacenter Core Installation";
                case 0x0000000D: return "Server Standard Core Installation";
                case 0x0000000E: return "Server Enterprise Core Installation";
                case 0x00000010: return IsWS("Business N");
                case 0x00000011: return "Web Server Full Installation";
                case 0x00000012: return IsWS("HPC Edition");
                case 0x00000013: return "Storage Server 2008 R2 Essentials";
                case 0x00000014: return "Storage Server Express";
                case 0x00000015: return "Storage Server Standard";
                case 0x00000016: return "Storage Server Workgroup";
                case 0x00000017: return "Storage Server Enterprise";
                case 0x00000018: return "Server 2008 for Windows Essential Server Solutions";
                case 0x0000001B: return IsWS("Enterprise N");
                case 0x0000001A: return IsWS("Home Premium N");
                case 0x0000001C: return IsWS("Ultimate N");
                case 0x0000001D: return "Web Server Core Installation";
                case 0x0000001E: return "Essential Business Server Management Server";
                case 0x0000001F: return "Essential Business Server Security Server";
                case 0x00000020: return "Essential Business Server Messaging Server";
                case 0x00000021: return "Server Foundation";
                case 0x00000022: return "Home Server 2011";
                case 0x00000023: return "Server 2008 without Hyper-V for Windows Essential Server Solutions";
                case 0x00000024: return "Server Standard without Hyper-V Full Installation";
                case 0x00000025: return "Server Datacenter without Hyper-V Full Installation";
                case 0x00000026: return "Server Enterprise without Hyper-V Full Installation";
                case 0x00000027: return "Server Datacenter without Hyper-V Core Installation";
                case 0x00000028: return "Server Standard without Hyper-V Core Installation";
                case 0x00000029: return "Server Enterprise without Hyper-V Core Installation";
                case 0x0000002A: return "Hyper-V Server";

                case 0x0000002F: return IsWS("Starter N");
                case 0x00000030: return IsWS("Professional");
                case 0x00000031: return IsWS("Professional N");
                case 0x00000032: return "Small Business Server 2011 Essentials";

                case 0x00000038: return "MultiPoint Server";

                case 0x0000004A: return IsWS("Consumer Preview");

                case 0x00000062: return IsWS("N");
                case 0x00000063: return IsWS("China");
                case 0x00000064: return IsWS("Single Language");
                case 0x00000067: return IsWS("Professional with Media Center");
                case 0xABCDABCD: return "Unlicensed";
                default: break;
            }
            // An id not listed gives an empty name, and the server flag then comes from
            // wProductType alone.
            if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
            {
                _IsServer = false;
            }
            return "";
        }

        /// <summary>
        /// Marks the machine as a workstation and passes the name through, so a case can set the
        /// flag and return in one expression.
        /// </summary>
        string IsWS(string edition)
        {
            _IsServer = false;
            return edition;
        }
    }
}
