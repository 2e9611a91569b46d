/*
 * Checks for the Geo subkey under HKCU\Control Panel\International, and repairs access by granting
 * the current user full control of the International key. Both operations log any exception and
 * return false instead of throwing.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using Microsoft.Win32;

using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Verify this Steps:
    /// 
    /// 1.	Check for HKCU\Control Panel\International\Geo
    /// 2.	Grant the current user full control permissions for HKCU\Control Panel\International.
    /// </summary>
    class GeoRegKeyTroubleshooter
    {
        #region Public Methods

        private const string GeoKey_CURegPath = @"Control Panel\International";
        private const string GeoRegKey = "Geo";

        /// <summary>
        /// Checks whether the Geo registry key exists.
        /// </summary>
        /// <returns></returns>
        public bool CheckGeoRegKeyExists()
        {
            try
            {
                // Opened read-only; a missing key gives null and so a result of false.
                using (RegistryKey regkey = Registry.CurrentUser.OpenSubKey(Path.Combine(GeoKey_CURegPath, GeoRegKey)))
                {
                    if (regkey != null)
                        return true;
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogNATEntry(e.Message, SdCmdLogTbl.EntryType.Error);
            }

            return false;
        }


        /// <summary>
        /// Grants on the parent International key so that, through inheritance, the rule also
        /// reaches the Geo subkey; returns false when granting fails.
        /// </summary>
        public bool RepairGeoKeyIssue()
        {
            return GrantPermissionToRegPath(GeoKey_CURegPath, GetCurrentUserName());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Granting permission to registry path
        /// </summary>
        /// <param name="regkeylocation">RegistryPath</param>
        /// <param name="user">Username</param>
        /// <returns>Boolean value</returns>
        private bool GrantPermissionToRegPath(string regkeylocation, string user)
        {
            try
            {
                // ChangePermissions is required for SetAccessControl; if the key is missing,
                // OpenSubKey returns null and the next call throws, which ends in the catch and a
                // result of false.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regkeylocation, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ReadKey | RegistryRights.WriteKey | RegistryRights.ChangePermissions))
                {
                    RegistrySecurity regsecurity = new RegistrySecurity();
                    // The current ACL is read and extended, so existing rules stay;
                    // ContainerInherit and ObjectInherit carry the new allow rule down to subkeys
                    // and their values.
                    regsecurity = key.GetAccessControl();
                    regsecurity.AddAccessRule(new RegistryAccessRule(user, RegistryRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                    key.SetAccessControl(regsecurity);
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }

            return false;
        }

        /// <summary>
        /// Get Current LoggedIn Username.
        /// </summary>
        /// <returns>Logged In Username as String</returns>
        private string GetCurrentUserName()
        {
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }
        #endregion
    }
}
