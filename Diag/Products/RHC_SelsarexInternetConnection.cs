/*
 * Adapts the internet connection check to one product by keying its source and short name on
 * ForProduct and supplying a single help entry.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    public class RHC_SelsarexInternetConnection : RHC_InternetConnection
    {
        public override ObjectName Source
        {
            // Builds a new ObjectName on each read. For example, ForProduct "ABC" yields
            // "ABC.RHC_SelsarexInternetConnection".
            get { return (new ObjectName(ForProduct + ".RHC_SelsarexInternetConnection")); }
        }

        public override string ShortName
        {
            get { return (ForProduct); }
        }

        public override System.Collections.Generic.List<RptKb> RptKbList
        {
            get
            {
                return new System.Collections.Generic.List<RptKb>() { NewKb("", 0, "Check Internet Connectivity", "https://support.example/sp/en/us/home/current/solutions/v65845544_EndUserProfile_en_us") };
            }
        }
    }
}
