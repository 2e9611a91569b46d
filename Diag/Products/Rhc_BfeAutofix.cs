/*
 * Repairs the BFE service registry entries and the security on its key. DoFix requires
 * ProductSettings. An instance built for the tools menu loads the settings and checks the OS
 * itself; otherwise the caller must set the settings and the OS type and architecture. After the
 * user confirms, DoFix writes a registry table that depends on the backup setting and the OS.
 * Security is set before writing when BFE exists and after writing when it was just created. Each
 * failure path sends a telemetry ping, shows an error only for tools-menu instances, and returns
 * an error result.
 */
using Microsoft.Win32;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

namespace Alvovio.Diag.Products
{
    public class RHC_BfeAutofix
    {
        public SdOs.OsType           osType { get; set; }

        public SdOs.OsArchitecture   osArch { get; set; }

        public bool                  hasBackupComponent { get; set; }

        public SelsarexProductSettings ProductSettings { get; set; }

        /// <summary>
        /// True only for the five listed OS types; every other value returns false.
        /// </summary>
        public static bool hasSupportedOs()
        {
            if (!(SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.Win7          ||
                  SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.Win8_1        ||
                  SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.WinServer2008 ||
                  SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.WinServer2008R2 ||
                  SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.Win10
                 ))
                return false;

            return true;
        }

        // Bool is only allowed to be true if this is being called from the tools menu
        public RHC_BfeAutofix(bool bCreatedFromToolsMenu = false)
        {
            // Only tools-menu instances load the settings here; otherwise ProductSettings stays
            // null until the caller assigns it, and DoFix returns an error while it is null.
            if (bCreatedFromToolsMenu)
            {
                SelsarexProductSettings settings;
                new ProductSettingsFactory().Installed(out settings);
                ProductSettings = settings;
            }
            m_bCreatedFromToolsMenu = bCreatedFromToolsMenu;
        }
        bool m_bCreatedFromToolsMenu = false;

        public AutofixResult DoFix()
        {

            // Confirm a product has been installed.
            if (this.ProductSettings == null)
                return new AutofixResult().Error("AgentTool_User_Error_LT");

            // This fix should just be run from the tools menu.  
            if (m_bCreatedFromToolsMenu)
            {

                // The OS check and OS detection run only for tools-menu instances; other instances
                // rely on the osType and osArch values their caller assigned.
                if (!hasSupportedOs())
                {
                    LtMessageBox.Show("RHC_Bfe_Service_NotSupported_LT",
                                      MessageBoxButtons.OK);
                    return new AutofixResult()
                                     {
                                         Result    = AutofixResult.Type.Denied,
                                         MessageId = "RHC_Bfe_Service_NotSupported_LT"
                                     };
                }
    
                osType = SelsarexProductWrite.InstalledOS.OsType;
                osArch = SelsarexProductWrite.InstalledOS.Architecture;

            }

            // The prompt text differs by caller; No cancels, and Yes continues.
            DialogResult dr = LtMessageBox.Show(
                                                (m_bCreatedFromToolsMenu) ? "RHC_Bfe_ToolsMenu_Fix_LT" : "RHC_Bfe_Service_Fix_Confirmation_LT",
                                                "RHC_Bfe_Service_Fix_ConfirmationCaption_LT",
                                                MessageBoxButtons.YesNo);
            if (dr.Equals(DialogResult.No))
            {
                return new AutofixResult().Canceled("AgentTool_User_Cancelled_LT");
            }

            Cursor.Current = Cursors.WaitCursor;
            Cursor.Current = Cursors.Default;

            SortedDictionary<String, List<Product.RegEntry>> BFERegistryEntries;
            // The backup setting picks between two entry tables, both built for the given OS type
            // and architecture. Each key is a subkey path under Services, and each value lists the
            // named registry values to write there.
            if (ProductSettings.hasBackup)
                BFERegistryEntries = new Product.NSB_BfeRegistryEntries(osType, osArch).BFERegistryEntries;
            else
                BFERegistryEntries = new Product.NS_BfeRegistryEntries(osType, osArch).BFERegistryEntries;

            // Opened writable; a null key aborts with an error before anything is changed.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Services", true);

            if (regKey == null)
                return new AutofixResult().Error("AgentTool_User_Error_LT");


            bool bridAlreadyExist = false;
            // Names are compared with case-sensitive Equals. For an existing BFE key, security is
            // set before any write, and a failure aborts with nothing written.
            if (regKey.GetSubKeyNames().TrueForAny(key => key.Equals("BFE")))
            {
                // Try to set permissions before prior to fix.
                if (!SetKeySecurity(regKey))
                {
                    if (m_bCreatedFromToolsMenu)
                        ReportError("RHC_Bfe_ToolsMenu_Reg_Permissions_Error_Before_Fix_LT");

                    SelsarexTelemetry.SendUiPing(UiActivityType.DatsBfeServiceFixFailed.ToString());
                    return new AutofixResult().Error("AgentTool_User_Error_LT");
                }
                bridAlreadyExist = true;
            }


            //Create missing keys and necessary values
            foreach (var keyvalue in BFERegistryEntries)
            {
                // CreateSubKey opens existing keys or creates missing ones, and SetValue
                // overwrites any existing value with the same name.
                var newRegKey = regKey.CreateSubKey(keyvalue.Key);
                foreach (var entry in keyvalue.Value)
                {
                    newRegKey.SetValue(entry.Name, entry.Value, entry.RegType);
                }
            }


            // Then just set it, no matter whether it already exist.
            if (!bridAlreadyExist && !SetKeySecurity(regKey))
            {
                // Reached only when BFE was newly created above; the written keys stay in place
                // after this error.
                if (m_bCreatedFromToolsMenu)
                    ReportError("RHC_Bfe_ToolsMenu_Reg_Permissions_Error_After_Fix_LT");

                SelsarexTelemetry.SendUiPing(UiActivityType.DatsBfeServiceFixFailed.ToString());
                return new AutofixResult().Error("AgentTool_User_Error_LT");
            }

            // Only tools-menu instances show the reboot notice, but every successful result asks
            // for a reboot.
            if(m_bCreatedFromToolsMenu)
                LtMessageBox.Show("RHC_Bfe_ToolsMenu_RebootAfterFix_LT",
                    "RHC_Bfe_Service_Fix_ConfirmationCaption_LT",
                    MessageBoxButtons.OK);

            return new AutofixResult().SucceededReboot(true, "AgentTool_User_Success_LT");
        }

        /// <summary>
        /// Shows the error in a message box and also writes a translated autofix-failure entry to
        /// the application database log.
        /// </summary>
        void ReportError(string messageId)
        {
            LtMessageBox.Show(SdRptTbl.StatusType.Error, messageId, string.Empty, "OK_LT");
            using (var db = Framework.App.Current.Sdb.OpenDb())
            {
                new SdCmdLog(new ObjectName(),
                             SdCmdLogTbl.EntryType.AutofixFailure,
                             LtStringEx.Translate(messageId)).Write(db);
            }
        }

        /// <summary>
        /// Opens BFE writable and returns false if it is missing. The ACL is read from the parent
        /// Services key, one allow rule per permission entry is added to it, and the combined ACL
        /// is written to BFE.
        /// </summary>
        bool SetKeySecurity(RegistryKey regKey)
        {
            try
            {
                RegistryKey bfeKey = regKey.OpenSubKey("BFE", true);
                if (bfeKey == null)
                    return false;

                RegistrySecurity accessControl = regKey.GetAccessControl();
                foreach (KeyValuePair<object, RegistryRights> kvp in Product.BfeSecurityPermissions.Permissions)
                {
                    SecurityIdentifier sid;
                    if (kvp.Key.GetType() == typeof(WellKnownSidType))
                        sid = new SecurityIdentifier((WellKnownSidType)kvp.Key, null);
                    else
                        sid = new SecurityIdentifier((string)kvp.Key);

                    // With PropagationFlags.InheritOnly, each rule applies to subkeys of BFE, not
                    // to the BFE key itself.
                    var rule = new RegistryAccessRule(
                            sid,
                            kvp.Value,
                            InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                            PropagationFlags.InheritOnly,
                            AccessControlType.Allow);
                    accessControl.AddAccessRule(rule);
                }
                bfeKey.SetAccessControl(accessControl);
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }
    }
}
