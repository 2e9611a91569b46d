/*
 * Declares the status, type and licence enums and the product and system interfaces used for the
 * products a scan finds; nothing here has behaviour. Each enum starts at 0 with its first member,
 * so an unset field reads as Unknown or None.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Database
{
    public enum ProductStatus
    {
        Unknown,
        Absent,
        Present,
        Installed,
        Normal,
        OK,
        Active,
    }

    public enum ProductType
    {
        Unknown,
        Os,
        NativeProduct,
        ConsumerProduct,
        // Other names callers use.
        other,
    }

    public enum LicenseType
    {
        None,
        Unknown,
        Licensed,
        Unlicensed,
        Trial,
        TrialFewDays,
        TrialOld,
        Expiring,
        ExpiringEval,
        Production,
        ProductionDateless,
        Temporary,
        NFR,
    }

    /// <summary>
    /// How the quantity of a licensed feature is counted.
    /// </summary>
    public enum LicenseQtyType
    {
        None,
        CountBased,
    }

    /// <summary>
    /// ServicePack and ServicePackI are set separately; nothing here keeps the text and the number
    /// in step.
    /// </summary>
    public interface ISdSystem
    {
        PlatformID Platform { get; set; }
        string ServicePack { get; set; }
        int ServicePackI { get; set; }
        SdOs.OsPlatformType PlatformType { get; set; }
        SdOs.OsType OsType { get; set; }
        string Name { get; set; }
        SdOs.OsArchitecture Architecture { get; set; }
    }

    public interface IProduct
    {
        string DisplayName { get; set; }
        string DisplayNameLTID { get; set; }
        string DisplayNameWithVersion { get; set; }
        string ShortName { get; set; }
        ProductStatus Status { get; set; }
        ProductType ProdType { get; set; }
        string Version { get; set; }
    }
}
