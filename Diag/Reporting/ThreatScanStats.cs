/*
 * Counts from a threat scan: files, LPA tests, reputations, signatures and none, with the
 * reputation online status.
 */
namespace Alvovio.Diag.Reporting
{
    public class ThreatScanStats : IThreatScanStats
    {
        public RepOnlineStatus RepOnlineStatus { get; set; }
        public int Files { get; set; }
        public int LpaTests { get; set; }
        public int None { get; set; }
        public int Reputations { get; set; }
        public int Signatures { get; set; }
    }
}
