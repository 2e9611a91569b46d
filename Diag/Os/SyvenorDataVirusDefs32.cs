/*
 * Supplies the installation check and the registry source for the 32-bit virus definitions
 * catalog. It chooses registry locations from the architecture recorded for this system: a Win32
 * system uses the native SOFTWARE\Alvovio keys, and any other architecture uses the Wow6432Node
 * keys, where 32-bit entries are kept on 64-bit Windows.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class SyvenorDataVirusDefs32 : HawkingDef
    {
        public override SyvenorDef.CatalogType CatalogOs { get { return SyvenorDef.CatalogType.Win32; } }

        internal override bool IsDefInstalled()
        {
            if (DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir).Architecture == SdOs.OsArchitecture.Win32)
            {
                return IsDefInstalled(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\InstalledApps", @"AVENGEDEFS");
            }
            else
            {
                // The value name checked differs between the two branches, not only the key path.
                return IsDefInstalled(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Alvovio\InstalledApps", @"SyvenorData-virusdefs32");
            }
        }

        internal override void CollectDefReg(HawkingDefReg hawkingDefReg)
        {
            if (DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir).Architecture == SdOs.OsArchitecture.Win32)
            {
                hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SharedDefs");
            }
            else
            {
                hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Alvovio\SharedDefs\SyvenorData-virusdefs32");
            }
        }
    }
}
