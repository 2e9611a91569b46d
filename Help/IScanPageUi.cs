/*
 * Drives a scan page: write-only button enables, MoveNext, and per-product, per-category scan
 * enabling.
 */
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Help {
    public interface IScanPageUi {
        bool EnableNextButton { set; }
        bool EnableBackButton { set; }
        void MoveNext();
        void SetScanEnableStatus(bool enable, string product, CategoryType category);
    }
}
