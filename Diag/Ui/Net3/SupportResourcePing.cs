using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Diag;

using Globals = Alvovio.Help.Globals;
namespace Alvovio.Diag.Ui.Net3
{
    class SupportResourcePing
    {
        private const string AllStr = "All";

        internal static void Send(string link)
        {
            try
            {
                DebugLog.Current.WriteAlways(DebugLog.EntryType.UiMethod, "SendUiResourceActionPing Link = " + link);
                // The second dot-separated part must name a UiActivityType; otherwise the
                // exception is logged and reported.
                string[] link_str = link.Split('.');
                UiActivityType activity_type = SdConvert.GetEnumItem<UiActivityType>(link_str[1]);
                DebugLog.Current.WriteAlways(DebugLog.EntryType.UiMethod, "SendUiResourceActionPing activityType = " + Enum.GetName(typeof(UiActivityType), activity_type));
                string product = string.Empty;
                if (activity_type == UiActivityType.DetailsScreenProductSection ||
                    activity_type == UiActivityType.DetailsScreenQuickLinkSection ||
                    activity_type == UiActivityType.SupportSiteSseV31OfflineSydiag)
                {
                    // For these activity types, a link without a third part counts as all
                    // products.
                    product = link_str.Length == 2 ? AllStr : link_str[2];
                    DebugLog.Current.WriteAlways(DebugLog.EntryType.UiMethod, "SendUiResourceActionPing product = " + product);

                }
            }
            catch (Exception e)
            {
                DebugLog.Current.WriteAlways(DebugLog.EntryType.UiMethod, "SendUiResourceActionPing exception = " + e.Message);
                e.ReportToAlvovio();
            }
        }

        /// <summary>
        /// Returns an empty list for "All", an empty name, or a product that can't be resolved. Two
        /// short names are mapped to the names stored in SdProd first.
        /// </summary>
        private static List<ProductShortName> GetReportingProduct(string shortname)
        {

            if (shortname == AllStr || string.IsNullOrEmpty(shortname))
            {
                return new List<ProductShortName>();
            }
            // correct the shortname when we query it in SdProd
            if (shortname == "DLP")
                shortname = "EDPA";
            else if (shortname == "BE")
                shortname = "BE_RA";

            using (var db = App.Current.Sdb.OpenDb())
            {
                try
                {
					// Using a Try catch block here because an exception is thrown if the product is not found.
					// A try catch because the function is used consistently when performing actions
					// and we want to continue if we can't determine the product type for whatever reason.
                    SdProd prod_q_result = SdProd.Lookup(db, shortname);
                    if (prod_q_result != null)
                    {
                        return new List<ProductShortName>() { new ProductShortName() { ShortName = prod_q_result.ShortName, SessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId } };
                    }
                }
                catch (NullReferenceException nre)
                {
                    //send a ping to alvovio
                    nre.ReportToAlvovio(string.Format("Ui2SupportResourceVM:GetReportingProduct product {0} not found in SdProd", shortname));
                    return new List<ProductShortName>();
                }
                catch { }

            }
            // if we get here whatever product name we queried to get isn't found in the DB
            // in the ping we will leave the list blank.
            return new List<ProductShortName>();
        }
    }
}
