/*
 * Sends a scan-start ping recording who started the scan, the product and scan counts, and how the
 * selection relates to the full and installed product lists.
 */
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Diag.Reporting;

using Alvovio.Help.SymLib;
using System;
namespace Alvovio.Diag.Ui
{
    public class ScanUserClickStart : Ping
    {
        public void Ping(string startedBy, int scans)
        {
            // This overload sends -1 as the product count.
            Ping(startedBy, -1, scans);
        }

        public void Ping(string startedBy, int products, int scans)
        {
            Module = "Scan_User_Click_Start";
            Error = startedBy;

            ParameterList.Add(new Parameter("Product_Cnt", Convert.ToString(products)));
            ParameterList.Add(new Parameter("Scans_Cnt", scans.ToString()));
            ParameterList.Add(new Parameter("Started_By", startedBy));

            var installed = AppUi.Current.InstalledProductList;
            var selected = AppUi.Current.SelectedProducts;

            // The selection is classified in this order. A count equal to the full product list
            // gives All. More than one selected product, each found by short name among the
            // installed products, gives AllInstalled. Anything else, including a single product,
            // gives UserSelection.
            if (AppUi.Current.ProductList.Count == selected.Count) {
                ParameterList.Add(new Parameter("Prod", "All"));
            } else if (selected.Count > 1 && selected.TrueForAll(p1 =>
                installed.Find(p2 => p1.ShortName == p2.ShortName) != null)) {
                ParameterList.Add(new Parameter("Prod", "AllInstalled"));
            } else {
                ParameterList.Add(new Parameter("Prod", "UserSelection"));
            }

            Send();
        }
    }
}
