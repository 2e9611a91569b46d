/*
 * Shared product fields inherited by the scan and licensing reports: name, status, type, version
 * text, optional RVersion and RId.
 */
using System;
using Alvovio.Diag.Database;

namespace Alvovio.Diag.Reporting
{
    public interface IProductReporting
    {
        string ShortName { get; set; }
        Database.ProductStatus Status { get; set; }
        ProductType ProdType { get; set; }
        string Version { get; set; }
        Nullable<int> RVersion { get; set; }
        Nullable<int> RId { get; set; }
    }
}
