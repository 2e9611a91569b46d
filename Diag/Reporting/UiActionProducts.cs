/*
 * Adds a list of ProductShortName entries to UiAction.
 */
#region

using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class UiActionProducts : UiAction, IUiActionProducts
    {
        public List<ProductShortName> Products { get; set; }
    }
}
