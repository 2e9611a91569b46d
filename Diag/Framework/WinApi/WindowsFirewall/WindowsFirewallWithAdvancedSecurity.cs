namespace Alvovio.Diag.Framework.WinApi.WindowsFirewall
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;

    #region Public Api
    //
    // APIs used to interact with configuration of the Windows Firewall with Advanced Security
    //
    //
    // Supported API: HNetCfg.INetFwPolicy2
    // 
    public class WindowsFirewallWithAdvancedSecurity
    {
        //
        // Get concrete instance for INetFwPolicy2 interface
        // 
        public static V2.INetFwPolicy2 GetInstance()
        {
            // Each call creates a new COM object; nothing is cached between calls.
            return (V2.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_NetFwPolicy2)); ;
        }

        //
        // Get concrete instance for INetFwProducts interface
        // 
        public static V2.INetFwProducts GetProducts()
        {
            return (V2.INetFwProducts)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_NetFwProducts)); ;
        }

        //
        // Get concrete instance for INetFwMgr (the first Windows Firewall API), used late bound
        //
        public static object GetManager()
        {
            return Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_NetFwMgr));
        }

        /// <summary>
        /// These ids are used both to decide whether an entry is broken and to recover the last
        /// entry's missing half.
        /// </summary>
        private static List<string> GetInterfaceGuids()
        {
            var interface_guids = new List<string>();
            foreach (NetworkInterface il in NetworkInterface.GetAllNetworkInterfaces())
            {
                interface_guids.Add(il.Id);
            }
            return interface_guids;
        }

        private static bool InterfaceGuidIsInvalid(string interface_guid, List<string> valid_guids)
        {
            // A GUID whose bytes 4..7 are all zero and that is not a known interface is treated as broken
            var G = new Guid(interface_guid).ToByteArray();
            // List.Contains is an exact, case-sensitive string match, so a known interface written
            // in another case or without braces still counts as unknown here.
            return G[4] == 0 && G[5] == 0 && G[6] == 0 && G[7] == 0 && !valid_guids.Contains(interface_guid);
        }

        //
        // From two parts of the broken GUID put together a new GUID 
        //
        private static string FixInterfaceGuid(string first_part, string last_part)
        {
            // Guid(string) throws FormatException on unparseable input. The caller then stops with
            // the earlier entries already rewritten.
            var G1 = new Guid(first_part).ToByteArray();
            var G2 = new Guid(last_part).ToByteArray();
            var new_bytes = new byte[] { 
                G1[8], G1[9], G1[10], G1[11], G1[12], G1[13], G1[14], G1[15],   // first half from the first guid
                G2[0], G2[1], G2[2], G2[3], G2[4], G2[5], G2[6], G2[7] };       // Second half from the second guid
            // Bytes 8..15 of the current entry become bytes 0..7 of the result, and bytes 0..7 of
            // the next entry become bytes 8..15. The result is always braced and upper case.
            return "{" + (new Guid(new_bytes).ToString().ToUpperInvariant()) + "}";
        }

        //
        // It can happen that the second part of the GUID is lost (replaced with zeroes).
        // We search entire array of guids for a guid that has the correct
        // first part and if found then we replace interface GUID with this new GUID.
        //
        private static string FixInterfaceGuid(string first_part, List<string> valid_guids)
        {
            var G1 = new Guid(first_part).ToByteArray();
            var new_bytes = new byte[] { 
                G1[8], G1[9], G1[10], G1[11], G1[12], G1[13], G1[14], G1[15],   // first half from the first guid
                0, 0, 0, 0, 0, 0, 0, 0 };                                       // Second half is lost
            var new_guid_part = "{" + new Guid(new_bytes).ToString();

            // The first 20 characters are the brace plus the groups built from bytes 0..7, e.g.
            // "{1A2B3C4D-5E6F-7081-". These are exactly the recovered half.
            var pattern = new_guid_part.Substring(0, 20).ToUpperInvariant();

            foreach (var guid in valid_guids)
            {
                // StartsWith is case-sensitive and the pattern is upper case, so only known ids
                // spelled in upper case can match.
                if (guid.StartsWith(pattern))
                {
                    // Found a guid that starts with the recovered first part. Use that guid.
                    return guid;
                }
            }
            // With no match, the 20-character prefix itself is returned, so the last entry then
            // holds only part of a GUID.
            return pattern;
        }

        //
        // Workaround for a bug in Windows 7 where the interface GUIDs read from a rule come back
        // shifted: the first half of each real GUID is the second half of one entry and its second half
        // is the first half of the next entry. Recombine the GUIDs from these two pieces.
        //
        public static void FixInterfaceArrayBugWin7x64(string[] interfaces)
        {
            // nothing to fix for an empty list
            if (interfaces == null || interfaces.Length == 0) return;

            var interface_guids = GetInterfaceGuids();

            // Only the first entry decides whether the whole array is treated as shifted.
            if (InterfaceGuidIsInvalid(interfaces[0], interface_guids))
            {
                // Each GUID is rebuilt from the current entry and the next one
                for (int i = 0; i < interfaces.Length - 1; i++) {
                    // Ascending order matters: step i reads entry i+1 before step i+1 overwrites
                    // it. With a single entry this loop is skipped and only the lookup below runs.
                    interfaces[i] = FixInterfaceGuid(interfaces[i], interfaces[i+1]);
                }
                // Last item in the list has no following entry, i.e. its second part is looked up among the known interfaces.
                interfaces[interfaces.Length - 1] = FixInterfaceGuid(interfaces[interfaces.Length - 1], interface_guids);
            }
        }

#region Private Methods and Members
        //
        // PRIVATE METHODS AND MEMBERS
        //

        //
        // Concrete interface implementations used to call the Firewall API
        // 

        // INetFwRule
        static Guid CLSID_NetFwRule = new Guid("2C5BC43E-3369-4C33-AB0C-BE9469677AF4");

        // INetFwOpenPort
        static Guid CLSID_NetFwOpenPort = new Guid("0CA545C6-37AD-4A6C-BF92-9F7610067EF5");

        // INetFwAuthorizedApplication
        static Guid CLSID_NetFwAuthorizedApplication = new Guid("EC9846B3-2762-4A6B-A214-6ACB603462D2");

        // INetFwPolicy2
        static Guid CLSID_NetFwPolicy2 = new Guid("E2B3C97F-6AE1-41AC-817A-F6F92166D7DD");

        // INetFwProduct
        static Guid CLSID_NetFwProduct = new Guid("9D745ED8-C514-4D1D-BF42-751FED2D5AC7");

        // INetFwProducts
        static Guid CLSID_NetFwProducts = new Guid("CC19079B-8272-4D73-BB70-CDB533527B61");

        // INetFwMgr
        static Guid CLSID_NetFwMgr = new Guid("304CE942-6E39-40D8-943A-B913C40C9CD4");
#endregion
    }
#endregion
}
