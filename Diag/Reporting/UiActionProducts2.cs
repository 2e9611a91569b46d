/*
 * Extends UiAction with two data strings, a data version and a list of ProductShortName entries.
 */
#region

using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class UiActionProducts2 : UiAction
    {
        public string Data { get; set; }

        public string Data2 { get; set; }

        public string DataVersion { get; set; }
        
        public List<ProductShortName> Products { get; set; }
    }
}
