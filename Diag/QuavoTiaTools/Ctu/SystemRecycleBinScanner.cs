/*
 * Wraps the recycle bin contents as cleanup items, stamping each with this scanner's Location and
 * Selection as it is enumerated and overwriting any values the helper set.
 */
using System.Collections.Generic;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemRecycleBinScanner : ICleanupItemScanner {
        public string Location { get; set; }
        public string Selection { get; set; }

        public IEnumerable<CtuCleanupItem> Scan() {
            foreach (CtuCleanupItem item in RecycleBinHelper.GetRecycleBinContent()) {
                item.Location = Location;
                item.Selection = Selection;
                yield return item;
            }
        }
    }
}
