/*
 * Lists the URL patterns mapped to a security zone. It creates the Internet security manager COM
 * object by CLSID, asks it for the zone's mappings and reads them one string at a time. The
 * finally releases the object whether enumeration completes or a nonzero HRESULT throws.
 */
namespace Alvovio.Diag.Framework.WinApi.UrlSecurity
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class InternetSecurityManager
    {
        #region Public Methods
        public static List<string> GetZoneMapping(UrlZone Zone)
        {
            List<string> zone_mappings = new List<string>();

            var isec = (IInternetSecurityManager)Activator.CreateInstance(Type.GetTypeFromCLSID(_CLSID_SecurityManager));

            try
            {
                System.Runtime.InteropServices.ComTypes.IEnumString mappings;
                int result = isec.GetZoneMappings(Zone, out mappings, 0);
                if (result != 0)
                {
                    throw new System.Runtime.InteropServices.COMException("Error calling MapUrlToZone, HRESULT = " + result.ToString("x"), result);
                }
                // Each Next call fetches one string, and the loop stops at the first nonzero
                // result. pceltFetched is passed as a null pointer, so no fetch count comes back
                // and mapping[0] is used directly.
                while (true)
                {
                    IntPtr pceltFetched = IntPtr.Zero;
                    string[] mapping = new string[1]; 
                    result = mappings.Next(1, mapping, pceltFetched);
                    if (result != 0)
                    {
                        break;
                    }
                    zone_mappings.Add(mapping[0]);
                }
            }
            finally
            {
                // Release ourselves
                System.Runtime.InteropServices.Marshal.ReleaseComObject(isec);
            }
            return zone_mappings;
        }
        #endregion

        #region Private Data and Constants
        private static Guid _CLSID_SecurityManager = new Guid("7b8a2d94-0ac9-11d1-896c-00c04fb6bfc4");

        #endregion
    }
}
