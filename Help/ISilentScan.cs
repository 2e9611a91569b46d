/*
 * Runs a silent scan for the listed products over the listed scan categories.
 */
using System.Collections.Generic;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Help
{
    public interface ISilentScan
    {
        void SilentScan(List<string> productList, List<CategoryType> scan_categories);
    }
}
