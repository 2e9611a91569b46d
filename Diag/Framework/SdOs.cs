using System;
using Microsoft.Win32;
using System.Security.Principal;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Operating system classifications: architecture, platform type, OS version and edition.
    /// </summary>

    public class SdOs
    {
        /// <summary>
        /// Member values equal the bit width, so casting to int yields 32 or 64.
        /// </summary>
        public enum OsArchitecture //Track at https://docs.microsoft.com/en-us/windows/desktop/WinProg64/wow64-implementation-details
        {
            /// <summary>
            /// Explicit values keep the numbers fixed if members are reordered.
            /// </summary>
            Win32 = 32,
            Win64 = 64,
            // Other names callers use.
            X32 = Win32, X86 = Win32, Os32Bit = Win32,
            X64 = Win64, x64 = Win64, Bit64 = Win64, _64 = Win64,
		}
        /// <summary>
        /// Workstation is 0, the default value of the enum.
        /// </summary>
        public enum OsPlatformType
        {
			Workstation = 0,
			Server = 1,
			/// <summary>The non-server entries of SdSystemIdentify: the ones a Workstation finds.</summary>
			Temporary = 2,
			/// <summary>Either platform type of a Windows system, Workstation or Server.</summary>
			Windows = 3,
        }
        /// <summary>
        /// Members from Win95 to WinXP64 are numbered implicitly from 1 in declaration order,
        /// ending at 29. Inserting or reordering one shifts every later value, which breaks any
        /// stored or compared number. New Windows members belong at the end of that block, below
        /// OsX. The non-Windows groups have fixed bases: OsX at 100, Linux at 200, and Red Hat
        /// releases running consecutively from 201 up to 236 for Rhel73.
        /// </summary>
        public enum OsType //Track at https://technet.microsoft.com/en-us/library/cc943405.aspx
        {
            /// <summary> Unknown OS</summary>
            Unknown = 0,
            /// <summary>Vista - VER_PLATFM_WIN32_WINDOWS (95, 98, ME)</summary>
            Win95,
            /// <summary>Vista - VER_PLATFM_WIN32_WINDOWS (95, 98, ME)</summary>
            Win98,
            /// <summary>Vista - VER_PLATFM_WIN32_WINDOWS (95, 98, ME)</summary>
            Win98SE,  
            /// <summary>x - VER_PLATFM_WIN32_WINDOWS (95, 98, ME)</summary>
            WinMe,
            /// <summary>NT versions</summary>
            NT351,
            /// <summary>NT4.0 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
            NT40,
            /// <summary>Win2K - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
            NT2000,
            /// <summary>XP - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
            WinXP,
			/// <summary>Win2003 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2003,
			/// <summary>Win2003 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2003_SBS,
			/// <summary>Win2003 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2003R2,
			/// <summary>Win2003 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2003R2_SBS,
			/// <summary>WinVista - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			WinVista,
			/// <summary>Win2008 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2008,
			/// <summary>Win2008 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2008_SBS,
            /// <summary>Win7 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
            Win7,
            /// <summary>Win2008 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
            Win2008R2,
			/// <summary>Win2008 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win2008R2_SBS,
			/// <summary>Win2011 SBS has version numbers of Win2008 R2 SBS</summary>
			Win2008R2_SBS2011,
			/// <summary>Win8 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win8Client,
			/// <summary>Server Version; Pro Version is Win8Client.</summary>
			Win2012,
			/// <summary>Win8 - VER_PLATFM_WINDOWS_NT (Windows NT 3.51, >= NT4.0), VER_PLATFM_WIN32S</summary>
			Win81,
			/// <summary>Server Version; Pro Version is Win8Client.</summary>
			Win2012R2,
			/// <summary>Pro Version</summary>
			Win10,
			/// <summary>Server only has Pro Version. Converted from Win10.</summary>
			Win10Server,
			/// <summary>Server only has Pro Version. Converted from Win10 based on Product Name.</summary>
			Win2016,
			/// <summary>Server only has Pro Version. Converted from Win10 based on Build Number.</summary>
			Win2019,
			NT31,
			WinXP64,
			// Other names callers use for the members above.
			Undefined = Unknown,
			Win95Type = Win95, Win98Type = Win98, Win98SecondEditionType = Win98SE, WinmeType = WinMe,
			NT31StandardType = NT31, NT4ServerType = NT40, Win2000 = NT2000, Win2000Type = NT2000,
			WinXp = WinXP, WinXpType = WinXP, WindowsXp = WinXP, WinXPMediaCenter = WinXP, WindowsXp64 = WinXP64,
			Server2003Type = Win2003, Windows2003 = Win2003, Server2003SbsType = Win2003_SBS, Win2003Small = Win2003_SBS,
			Server2003R2Type = Win2003R2, Windows2003_R2 = Win2003R2, Server2003R2SbsType = Win2003R2_SBS,
			Vista = WinVista, Windows_Vista = WinVista, OS_VistaX64 = WinVista, OS_VistaX86 = WinVista,
			Server2008Type = Win2008, WinServer2008 = Win2008, WinSrv2008 = Win2008, Server_2008 = Win2008, Windows2008 = Win2008,
			Server2008SbsType = Win2008_SBS,
			Windows7 = Win7, Windows_7 = Win7,
			Server2008R2Type = Win2008R2, WinServer2008R2 = Win2008R2, Server_2008_R2 = Win2008R2,
			Server2011EssentialsType = Win2008R2_SBS, Server2011SbsType = Win2008R2_SBS2011,
			Win8 = Win8Client, Windows_8 = Win8Client,
			Win8_1 = Win81, Windows8_1 = Win81, Windows_8_1 = Win81,
			WinSrv2012 = Win2012, Server_2012 = Win2012, Server_2012_R2 = Win2012R2,
			Windows_10 = Win10, Server_2016 = Win2016, Server_2019 = Win2019,
			/// <summary> Mac Osx</summary>
			OsX = 100,
			/// <summary> Linux</summary>
			Linux = 200,
			/// <summary> Red Hat Enterprise Linux (Release 2.1) </summary>
			Rhel21 = 201,
			/// <summary> Red Hat Enterprise Linux (Release 3.0) </summary>
			Rhel30 = 202,
			/// <summary> Red Hat Enterprise Linux (Release 3.1) </summary>
			Rhel31 = 203,
			/// <summary> Red Hat Enterprise Linux (Release 3.2) </summary>
			Rhel32 = 204,
			/// <summary> Red Hat Enterprise Linux (Release 3.3) </summary>
			Rhel33 = 205,
			/// <summary> Red Hat Enterprise Linux (Release 3.4) </summary>
			Rhel34 = 206,
			/// <summary> Red Hat Enterprise Linux (Release 3.5) </summary>
			Rhel35 = 207,
			/// <summary> Red Hat Enterprise Linux (Release 4.0) </summary>
			Rhel40 = 208,
			/// <summary> Red Hat Enterprise Linux (Release 4.1) </summary>
			Rhel41 = 209,
			/// <summary> Red Hat Enterprise Linux (Release 4.2) </summary>
			Rhel42 = 210,
			/// <summary> Red Hat Enterprise Linux (Release 4.3) </summary>
			Rhel43 = 211,
			/// <summary> Red Hat Enterprise Linux (Release 4.4) </summary>
			Rhel44 = 212,
			/// <summary> Red Hat Enterprise Linux (Release 4.5) </summary>
			Rhel45 = 213,
			/// <summary> Red Hat Enterprise Linux (Release 5.0) </summary>
			Rhel50 = 214,
			/// <summary> Red Hat Enterprise Linux (Release 5.1) </summary>
			Rhel51 = 215,
			/// <summary> Red Hat Enterprise Linux (Release 5.2) </summary>
			Rhel52 = 216,
			/// <summary> Red Hat Enterprise Linux (Release 5.3) </summary>
			Rhel53 = 217,
			/// <summary> Red Hat Enterprise Linux (Release 5.4) </summary>
			Rhel54 = 218,
			/// <summary> Red Hat Enterprise Linux (Release 5.5) </summary>
			Rhel55 = 219,
			/// <summary> Red Hat Enterprise Linux (Release 5.6) </summary>
			Rhel56 = 220,
			/// <summary> Red Hat Enterprise Linux (Release 5.7) </summary>
			Rhel57 = 221,
			/// <summary> Red Hat Enterprise Linux (Release 5.8) </summary>
			Rhel58 = 222,
			/// <summary> Red Hat Enterprise Linux (Release 5.9) </summary>
			Rhel59 = 223,
			/// <summary> Red Hat Enterprise Linux (Release 5.10) </summary>
			Rhel510 = 224,
			/// <summary> Red Hat Enterprise Linux (Release 6.0) </summary>
			Rhel60 = 225,
			/// <summary> Red Hat Enterprise Linux (Release 6.1) </summary>
			Rhel61 = 226,
			/// <summary> Red Hat Enterprise Linux (Release 6.2) </summary>
			Rhel62 = 227,
			/// <summary> Red Hat Enterprise Linux (Release 6.3) </summary>
			Rhel63 = 228,
			/// <summary> Red Hat Enterprise Linux (Release 6.4) </summary>
			Rhel64 = 229,
			/// <summary> Red Hat Enterprise Linux (Release 6.5) </summary>
			Rhel65 = 230,
			/// <summary> Red Hat Enterprise Linux (Release 6.6) </summary>
			Rhel66 = 231,
			/// <summary> Red Hat Enterprise Linux (Release 6.7) </summary>
			Rhel67 = 232,
			/// <summary> Red Hat Enterprise Linux (Release 7.0) </summary>
			Rhel70 = 233,
			/// <summary> Red Hat Enterprise Linux (Release 7.1) </summary>
			Rhel71 = 234,
			/// <summary> Red Hat Enterprise Linux (Release 7.2) </summary>
			Rhel72 = 235,
			/// <summary> Red Hat Enterprise Linux (Release 7.3) </summary>
			Rhel73 = 236,
		}
		/// <summary>
		/// Every member has an explicit value from 0 to 15, in alphabetical order. Adding a name in
		/// alphabetical position would need renumbering, which changes existing numeric meanings.
		/// New members should take the next free number instead.
		/// </summary>
		public enum EditionType
        {
			Business = 0,
			Core = 1,
			DataCenter = 2,
			Embedded = 3,
			Enterprise = 4,
			Essentials = 5,
			Home = 6,
			HomeBasic = 7,
			HomePremium = 8,
			Professional = 9,
			Premium = 10,
			Standard = 11,
			Starter = 12,
			Storage = 13,
			Ultimate = 14,
			Web = 15,
		}
    }
}
