/*
 * Supplies the registry entries and key permissions used for BFE settings. Two entry classes each
 * cache, per class, the OS-specific key list built by the base class and return it on every later
 * access. BfeSecurityPermissions hands out one shared SID-to-rights map that grants full control
 * to the listed well-known groups and adds the creator-owner entry on Vista.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Alvovio.Diag.Framework.SdOs;
using Alvovio.Diag.Products.ProductRegEntries;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Alvovio.Diag.Products.Product
{
    class NS_BfeRegistryEntries : BaseBfeRegistryEntries
    {
        public NS_BfeRegistryEntries(OsType inOsType, Framework.SdOs.OsArchitecture inOsArchitecture)
            : base(inOsType, inOsArchitecture)
        {
        }
        /// <summary>
        /// Static, so the list built for the first instance's OS type and architecture is returned
        /// by every later instance of this class.
        /// </summary>
        private static SortedDictionary<string, List<RegEntry>> dictBFE = null;
        public SortedDictionary<string, List<RegEntry>> BFERegistryEntries
        {
            get
            {
                // A null or empty cache is rebuilt, so an empty result from GetOsSpecificBfeKeys
                // is retried on the next access instead of being kept.
                if (dictBFE == null || dictBFE.Count <= 0)
                {
                    dictBFE = GetOsSpecificBfeKeys();
                }
                return dictBFE;
            }
        }
    }
    class NSB_BfeRegistryEntries : BaseBfeRegistryEntries
    {
        public NSB_BfeRegistryEntries(OsType inOsType, Framework.SdOs.OsArchitecture inOsArchitecture)
            : base(inOsType, inOsArchitecture)
        {
        }
        /// <summary>
        /// Separate static cache from NS_BfeRegistryEntries, so the two classes never share a key
        /// list.
        /// </summary>
        private static SortedDictionary<string, List<RegEntry>> dictBFE = null;
        public SortedDictionary<string, List<RegEntry>> BFERegistryEntries
        {
            get
            {
                if (dictBFE == null || dictBFE.Count <= 0)
                {
                    dictBFE = GetOsSpecificBfeKeys();
                }
                return dictBFE;
            }
        }
    }

    class BfeSecurityPermissions
    {
        /// <summary>
        /// Keys are WellKnownSidType values stored as object. This one static instance is what
        /// Permissions returns to every caller.
        /// </summary>
        private static Dictionary<object, RegistryRights> S_ListBfeSecurity = new Dictionary<object, RegistryRights>() 
        {
            {WellKnownSidType.LocalSystemSid, RegistryRights.FullControl},
            {WellKnownSidType.BuiltinAdministratorsSid, RegistryRights.FullControl},
            {WellKnownSidType.BuiltinUsersSid, RegistryRights.FullControl},
            {WellKnownSidType.WorldSid, RegistryRights.FullControl}
        };

        static public Dictionary<object, RegistryRights> Permissions
        {
            get
            {
                if (SelsarexProductWrite.InstalledOS.OsType == OsType.OS_VistaX64 ||
                    SelsarexProductWrite.InstalledOS.OsType == OsType.OS_VistaX86)
                {
                    // The shared dictionary is changed in place; the ContainsKey check lets
                    // repeated reads on Vista add the creator-owner entry only once, because a
                    // second Add would throw.
                    if (!S_ListBfeSecurity.ContainsKey(WellKnownSidType.CreatorOwnerSid))
                    {
                        S_ListBfeSecurity.Add(WellKnownSidType.CreatorOwnerSid, RegistryRights.FullControl);
                    }
                }

                return S_ListBfeSecurity;
            }
        }
    }
}
