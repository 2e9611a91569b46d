/*
 * Declares one HawkingDef subclass per definition set. Each answers two questions: whether that
 * set is installed, and which registry key to collect for it. Most check a subfolder of the
 * DEFINITIONSROOT location through IsDefInstalledPEM and collect the matching key under the
 * CurrentVersion SharedDefs key; two check a value under InstalledApps instead. Classes that
 * override IsBinHubFolderPresent test a BinHub subfolder of the same definitions folder, and the
 * rest keep the base behaviour. HawkingDefUsage records which product uses a definition type in a
 * given directory, and writes a row only when that combination is not already stored.
 */
using System;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The folder tested and the last segment of the collected key are both named ACDefs, the
    /// pairing most classes in this file follow; changing one without the other makes the install
    /// check and the collection refer to different sets.
    /// </summary>
    internal class EPClientACDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\ACDefs");
        }
        /// <summary>
        /// Uses the same root and helper as IsDefInstalled, one level deeper. The answer therefore
        /// depends on the BinHub subfolder, not on the definitions folder itself.
        /// </summary>
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\ACDefs\BinHub");
        }
        //Collecting Alvovio Endpoint Protection Antimalware Extended Content Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\ACDefs");
        }
    }

    /// <summary>
    /// Same shape as EPClientACDefs, including the BinHub override, with AdvMLDefs as both the
    /// folder and the key name.
    /// </summary>
    internal class EPClientAdvMLDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\AdvMLDefs");
        }
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\AdvMLDefs\BinHub");
        }
        //Collecting Alvovio Endpoint Protection Advanced Machine Learning Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\AdvMLDefs");
        }
    }

    /// <summary>
    /// Installation is read from the AVENGEDEFS value under the InstalledApps key rather than from
    /// a folder. Collection takes the whole SharedDefs key outside the CurrentVersion branch, not a
    /// named subkey.
    /// </summary>
    internal class EPClientAvengeDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalled(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\InstalledApps", "AVENGEDEFS");
        }
        //Collecting SyvenorData.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SharedDefs");
        }
    }
    
    /// <summary>
    /// Folder-based check with no BinHub override, so IsBinHubFolderPresent keeps whatever
    /// HawkingDef provides.
    /// </summary>
    internal class EPClientBASHDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\BASHDefs");
        }
        //Collecting Alvovio Endpoint Protection Network Threat Protection Attack Signatures Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\BASHDefs");
        }
    }

    /// <summary>
    /// EDRDefs names both the folder checked and the key collected; like EPClientBASHDefs, it has
    /// no BinHub override.
    /// </summary>
    internal class EPClientEDRDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\EDRDefs");
        }
        //Collecting Alvovio Endpoint Protection Advanced Threat Protection Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\EDRDefs");
        }
    }

    /// <summary>
    /// The path strings use the mixed-case name EfaVTDefs while the class name is upper-case; only
    /// the strings decide what is looked up.
    /// </summary>
    internal class EPClientEFAVTDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\EfaVTDefs");
        }
        //Collecting Alvovio Endpoint Protection Elevated Firewall Antivirus Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\EfaVTDefs");
        }
    }

    /// <summary>
    /// HIDefs is used for both the folder and the key; the BinHub check is inherited.
    /// </summary>
    internal class EPClientHIDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\HIDefs");
        }
        //Collecting Alvovio Endpoint Protection Host Enforcement Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\HIDefs");
        }
    }


    /// <summary>
    /// IPSDefs folder and key, with the inherited BinHub check.
    /// </summary>
    internal class EPClientIPSDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\IPSDefs");
        }
        //Collecting Alvovio Endpoint Protection Attack Signatures Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\IPSDefs");
        }
    }

    /// <summary>
    /// This class and the two Iron classes after it differ only in the folder and key name,
    /// revocation, settings and whitelist; none overrides the BinHub check.
    /// </summary>
    internal class EPClientIronRevocationDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\IronRevocationDefs");
        }
        //Collecting Alvovio Endpoint Protection Code Signing Revocation Sub Definitions Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\IronRevocationDefs");
        }
    }

    /// <summary>
    /// IronSettingsDefs for both the install check and the collected key.
    /// </summary>
    internal class EPClientIronSettingsDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\IronSettingsDefs");
        }
        //Collecting Alvovio Endpoint Protection Code Signing Settings Definitions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\IronSettingsDefs");
        }
    }

    /// <summary>
    /// IronWhiteListDefs for both the install check and the collected key.
    /// </summary>
    internal class EPClientIronWhiteListDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\IronWhiteListDefs");
        }
        //Collecting Alvovio Endpoint Protection Code Signing Whitelist Defs.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\IronWhiteListDefs");
        }
    }

    /// <summary>
    /// Like EPClientAvengeDefs, this checks a value under InstalledApps. It collects the SharedDefs
    /// subkey that carries the same name as that value, not the whole SharedDefs key.
    /// </summary>
    internal class EPClientNTPDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {

            return IsDefInstalled(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\InstalledApps", "SyvenorData-cndcipsdefs");
        }
        //Collecting SyvenorData.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SharedDefs\SyvenorData-cndcipsdefs");
        }
    }

    //Collecting Alvovio Endpoint Protection Network Threat Protection Defs Subscriptions.
    internal class EPClientNTRDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\NTRDefs");
        }
        /// <summary>
        /// Tests the BinHub subfolder of NTRDefs with the same helper and root as the install
        /// check.
        /// </summary>
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\NTRDefs\BinHub");
        }
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\NTRDefs");
        }
    }

    //Collecting Alvovio Endpoint Protection Pre-Cache Defs Subscriptions.
    internal class EPClientPCHDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\PCHDefs");
        }
        /// <summary>
        /// Tests the BinHub subfolder of PCHDefs with the same helper and root as the install
        /// check.
        /// </summary>
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\PCHDefs\BinHub");
        }
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\PCHDefs");
        }
    }

    /// <summary>
    /// The folder name ccSubSDK_SCD_Defs does not match the class name; both the install check and
    /// the collected key use that exact string.
    /// </summary>
    internal class EPClientSCDDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\ccSubSDK_SCD_Defs");
        }
        //Collecting Alvovio Endpoint Protection Smart Scan Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\ccSubSDK_SCD_Defs");
        }
    }

    internal class EPClientSDSDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\SDSDefs");
        }
        /// <summary>
        /// Tests the BinHub subfolder of SDSDefs with the same helper and root as the install
        /// check.
        /// </summary>
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\SDSDefs\BinHub");
        }
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\SDSDefs");
        }
    }

    /// <summary>
    /// SMRDefs folder and key, with the inherited BinHub check.
    /// </summary>
    internal class EPClientSMRDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\SMRDefs");
        }
        //Collecting Alvovio Endpoint Protection Intrusion Prevention System Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\SMRDefs");
        }
    }

    /// <summary>
    /// SRTSPSettingsDefs folder and key, with the inherited BinHub check.
    /// </summary>
    internal class EPClientSRTSPSettingsDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\SRTSPSettingsDefs");
        }
        //Collecting Alvovio Endpoint Protection Real Time Scanning Settings Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\SRTSPSettingsDefs");
        }
    }

    /// <summary>
    /// STICDefs folder and key, with the inherited BinHub check.
    /// </summary>
    internal class EPClientSTICDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\STICDefs");
        }
        //Collecting SyvenorData.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\STICDefs");
        }
    }

    /// <summary>
    /// Declared public, unlike the other definition classes here; its install and collect overrides
    /// keep the same internal access as theirs.
    /// </summary>
    public class EPClientTDADDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\TDADDefs");
        }
        public override bool IsBinHubFolderPresent()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\TDADDefs\BinHub");
        }
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs\TDADDefs");
        }
    }

    /// <summary>
    /// The folder test follows the pattern, but collection targets the CurrentVersion SharedDefs
    /// key itself rather than a VirusDefs subkey as the other folder-based classes do.
    /// </summary>
    internal class EPClientVirusDefs : HawkingDef
    {
        internal override bool IsDefInstalled()
        {
            return IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\VirusDefs");
        }
        //Collecting Alvovio Endpoint Protection Antimalware Defs Subscriptions.
        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\Alvovio Endpoint Protection\CurrentVersion\SharedDefs");
        }
    }

    /// <summary>
    /// Holds a directory and product pair. The three-argument constructor also stores the pair
    /// together with the definition's type.
    /// </summary>
    public class HawkingDefUsage
    {
        public IDirectoryInfo Dir { get; private set; }
        public string Product { get; private set; }

        public HawkingDefUsage(IDirectoryInfo dir, string product)
        {
            Dir = dir;
            Product = product;
        }

        /// <summary>
        /// Inserts a usage row only when IsCollected finds none for the same type, product and
        /// directory uid. For example, two calls with the same type, product "P" and directory uid
        /// 42 leave a single row. Dir must not be null, because its UID is read by both the check
        /// and the insert, which use the definition's Db.
        /// </summary>
        public HawkingDefUsage(HawkingDef hawkingDef, IDirectoryInfo dir, string product)
            : this(dir, product)
        {
            if (!IsCollected(hawkingDef))
            {
                SyvenorDef syvenorDef = new SyvenorDef();
                syvenorDef.Type = hawkingDef.Type;
                using (Sql<SyvenorDefUsageTbl> syvenorDefUsageTbl = new Sql<SyvenorDefUsageTbl>(hawkingDef.Db))
                {
                    syvenorDefUsageTbl.AddField(SyvenorDefUsageTbl.DefTypeIFK, (int)hawkingDef.Type);
                    syvenorDefUsageTbl.AddField(SyvenorDefUsageTbl.Product_LTH, Product);
                    syvenorDefUsageTbl.AddField(SyvenorDefUsageTbl.DirUidFK, Dir.UID);
                    syvenorDefUsageTbl.Insert(DbException.Throw.No);
                }
            }
        }

        /// <summary>
        /// The three conditions are joined with AND, so a row counts only when type, product and
        /// directory uid all match; any such row makes this return true.
        /// </summary>
        private bool IsCollected(HawkingDef hawkingDef)
        {
            using (Sql<SyvenorDefUsageTbl> fileUsageTbl = new Sql<SyvenorDefUsageTbl>(hawkingDef.Db))
            {
                fileUsageTbl.Where.And<int>(SyvenorDefUsageTbl.DefTypeIFK, SqlWhere.Operator.Equal, (int)hawkingDef.Type);
                fileUsageTbl.Where.And<string>(SyvenorDefUsageTbl.Product_LTH, SqlWhere.Operator.Equal, Product);
                fileUsageTbl.Where.And<long>(SyvenorDefUsageTbl.DirUidFK, SqlWhere.Operator.Equal, Dir.UID);
                return fileUsageTbl.IsRowsReturned();
            }
        }
    }
}
