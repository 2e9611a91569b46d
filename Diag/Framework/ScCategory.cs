namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Scan categories as the script engine orders them, numbered like the product scan
    /// categories (ProdScan.CategoryType) stored in SdProdScanTbl.CategoryI.
    /// </summary>
    public class ScCategory
    {
        public enum Category
        {
            /// <summary>
            /// Scans with no category of their own (CategoryType.Unknown): their files run first
            /// in each pass; files of every category at or above it run in the normal pass.
            /// </summary>
            InitProceed = 0,
        }
    }
}
