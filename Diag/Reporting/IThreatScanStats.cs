/*
 * Defines a reputation online status and the counts a threat scan reports: Files, None, LpaTests,
 * Reputations and Signatures.
 */
namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// Ok equals Online (0) and Error equals Offline (1), so either name stores the same number.
    /// </summary>
    public enum RepOnlineStatus
    {
        Online,
        Offline,
        OnlineUpdate,
        // Other names callers use.
        Ok = Online, Error = Offline,
    }

    public interface IThreatScanStats
    {
        RepOnlineStatus RepOnlineStatus { get; set; }
        int Files { get; set; }
        int None { get; set; }
        int LpaTests { get; set; }
        int Reputations { get; set; }
        int Signatures { get; set; }
    }
}
