/*
 * Describes the install requirements for the current product on top of the shared
 * system-requirements report. The constructor sets the category, report names, disk and browser
 * minimums and the supported OS list. It uses the current product settings when present and fixed
 * fallback names otherwise. Run adds the KB link, sets RAM and CPU minimums for the installed OS,
 * then returns the base Run result.
 */
using System.Collections.Generic;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.SqlGenerators;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help.SHS;
using static Alvovio.Diag.Products.SelsarexProductWrite;

namespace Alvovio.Diag.Products {
	public class RPI_N360InstallReq : RptSystemRequirements {

    /// <summary>
    /// Maps Error, Warning and Ok to their own title keys, filled with the product's long name or a
    /// fixed fallback name. Any other status uses the base title.
    /// </summary>
    public override string Title {
      get {
        switch (Status) {
          case SdRptTbl.StatusType.Error:
            return LtString.Format("SysReq_TitleError_LT", N360.CurrentProductSettings?.Prod_LongName ?? "Selsarex 360");
          case SdRptTbl.StatusType.Warning:
            return LtString.Format("SysReq_TitleWarn_LT", N360.CurrentProductSettings?.Prod_LongName ?? "Selsarex 360");
          case SdRptTbl.StatusType.Ok:
            return LtString.Format("SysReq_TitleOk_LT", N360.CurrentProductSettings?.Prod_LongName ?? "Selsarex 360");
        }
        return base.Title;
      }
    }
    public override string Overview              { get { return LtString.Format("SysReq_Overview_LT", N360.CurrentProductSettings?.Prod_LongName ?? "Selsarex 360"); } }

    /// <summary>
    /// XP needs service pack 2 and only 32-bit, and Vista needs service pack 1. Windows 7 through
    /// 10 are accepted without extra limits.
    /// </summary>
    private List<SupportedOsType>         _SupportedOs =
      new List<SupportedOsType>
      {
        new SupportedOsType(SdOs.OsType.WinXp) { MinServicePack = 2, Architecture = SupportedOsType.OsArchitecture.X32 },
        new SupportedOsType(SdOs.OsType.WinVista) { MinServicePack = 1 },
        new SupportedOsType(SdOs.OsType.Win7),
        new SupportedOsType(SdOs.OsType.Win8),
        new SupportedOsType(SdOs.OsType.Win81),
        new SupportedOsType(SdOs.OsType.Win10),
      };

    /// <summary>
    /// Without product settings, Name, ShortName and LTPrefix all use the "NSBU" prefix.
    /// </summary>
    public RPI_N360InstallReq()
    {
      SetCategory = CategoryType.Configuration;
      if (N360.CurrentProductSettings != null)
      {
        Name = N360.CurrentProductSettings.Prod_ShortName + "_ReportInstallReq";
        SetShortName = N360.CurrentProductSettings.Prod_ShortName;
        LTPrefix = N360.CurrentProductSettings.Prod_ShortName + "_SysReq";
      }
      else
      {
        Name = "NSBU_ReportInstallReq";
        SetShortName = "NSBU";
        LTPrefix = "NSBU_SysReq";
      }
      DiskSpaceSystemMBRequired = 300;
      IEMajorVersionRequired = 7;
      SupportedOs.AddRange(_SupportedOs);
    }

    public override SdCmdTbl.Status Run() {
      if (N360.CurrentProductSettings != null)
        AddKb(LtString.Format("SysReq_KBTitle_LT", N360.CurrentProductSettings.Prod_LongName), 0, "System requirements", "https://support.vendor.example/solutions/v68086677");
      else
        AddKb(LtString.Format("SysReq_KBTitle_LT", "Selsarex 360"), 0, "System requirements", "https://support.vendor.example/solutions/v68086677");

      OsSpecificCheck();

      return base.Run();
    }

    /// <summary>
    /// XP needs 256 MB and 300 MHz. Windows 7, 8 and 8.1 need 1024 MB and 1000 MHz. Any other OS,
    /// including Vista and Windows 10, needs 512 MB and 1000 MHz. Any exception is swallowed,
    /// leaving the earlier values in place.
    /// </summary>
    private void OsSpecificCheck() {
      try {
        if (InstalledOS.OsType == SdOs.OsType.WinXp) {
          RamMB32bitRequired = 256;
          RamMB64bitRequired = 256;
          CpuSpeedMHzRequired = 300;
        }
        else if (InstalledOS.OsType == SdOs.OsType.Win8 || InstalledOS.OsType == SdOs.OsType.Win7 || InstalledOS.OsType == SdOs.OsType.Win81) {
          RamMB32bitRequired = 1024;
          RamMB64bitRequired = 1024;
          CpuSpeedMHzRequired = 1000;
        }
        else {
          RamMB32bitRequired = 512;
          RamMB64bitRequired = 512;
          CpuSpeedMHzRequired = 1000;
        }
      }
      catch {
      }
    }
  }
}
