/*
 * Looks up an OS name and OsType for a numeric version key and a platform type in two fixed
 * tables. Find60 reads _Dictionary60, keyed 60 to 63 and 100, and Find100 reads _Dictionary100,
 * keyed 14393 and 17763. Each key holds one Server entry and one Temporary entry. IsFor picks the
 * entry for the platform, sending a Workstation to the Temporary entry. A missing key, or a
 * platform that no entry fits, returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using static Alvovio.Diag.Framework.SdOs;

namespace Alvovio.Diag.Os
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class SdSystemIdentify
    {
        /// <summary>
        /// Built once when the type is first used and shared by all lookups. The entries have
        /// public setters, so a caller that changes a returned entry changes the table for every
        /// later lookup.
        /// </summary>
        static readonly Dictionary<int, List<SdSystemIdentify>> _Dictionary100 = new Dictionary<int, List<SdSystemIdentify>>
        {
            {
                14393, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2016, "Server 2016"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_10, "10")
                 }
            },
            {
                17763, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2019, "Server 2019"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_10, "10")
                 }
            }
        };

        /// <summary>
        /// Key 100 holds the same Server 2016 and Windows 10 pairing as key 14393 in the other
        /// table.
        /// </summary>
        static readonly Dictionary<int, List<SdSystemIdentify>> _Dictionary60 = new Dictionary<int, List<SdSystemIdentify>>
        {
            {
                60, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2008, "2008"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_Vista, "Vista")
                 }
            },
            {
                61, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2008_R2, "2008 R2"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_7, "7")
                 }
            },
            {
                62, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2012, "Server 2012"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_8, "8")
                 }
            },
            {
                63, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2012_R2, "2012 R2"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_8_1, "8.1")
                 }
            },
            {
                100, new List<SdSystemIdentify>
                { 
                     new SdSystemIdentify(OsPlatformType.Server, OsType.Server_2016, "Server 2016"),
                     new SdSystemIdentify(OsPlatformType.Temporary, OsType.Windows_10, "10")
                 }
            }
        };
        public OsPlatformType PlatformType { get; set; }

        public OsType OsType { get; set; }

        public string Name { get; set; }

        public SdSystemIdentify(OsPlatformType platformType, OsType osType, string name)
        {
            PlatformType = platformType;
            OsType = osType;
            Name = name;
        }

        public static SdSystemIdentify Find60(string idStr, OsPlatformType platformType)
        {
            // Convert.ToInt32 turns a null string into 0, which no key matches, so the result is
            // null; a non-numeric string throws FormatException.
            var id = Convert.ToInt32(idStr);

            List<SdSystemIdentify> list;
            // Find returns the first fitting entry or null. For example, "61" with Workstation
            // finds the Temporary entry named 7, and with Server the entry named 2008 R2.
            return _Dictionary60.TryGetValue(id, out list) ? list.Find(p => IsFor(p, platformType)) : null;
        }

        public static SdSystemIdentify Find100(string idStr, OsPlatformType platformType)
        {
            var id = Convert.ToInt32(idStr);

            List<SdSystemIdentify> list;
            // Same rule as Find60: for example, "17763" with Server gives Server 2019, and with
            // Workstation the entry named 10.
            return _Dictionary100.TryGetValue(id, out list) ? list.Find(p => IsFor(p, platformType)) : null;
        }

        /// <summary>
        /// A Temporary entry is the one a Workstation finds; the others are found by their own type.
        /// </summary>
        static bool IsFor(SdSystemIdentify entry, OsPlatformType platformType)
        {
            // Temporary also matches itself, so a caller passing Temporary gets the same entry as
            // a Workstation.
            return entry.PlatformType == platformType
                || (entry.PlatformType == OsPlatformType.Temporary && platformType == OsPlatformType.Workstation);
        }
    }
}
