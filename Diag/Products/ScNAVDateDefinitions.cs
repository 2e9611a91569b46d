/*
 * Collects all named values of the SharedDefs and ProductInfo registry keys under the current NAV
 * product GUID, in both registry views. The two keys are run together as one ScRegKeys command
 * under this collector's name, and that command's status becomes the result.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class ScNAVDateDefinitions : Collector
    {
        override public SdCmdTbl.Status Run()
        {

            try
            {
                var sc = new ScRegKeys();
                string appGuid = NAV.CurrentProductSettings.Prod_GUID;

                // Add the special case for SEP v12 NAV and NAV 2014.  NAV stores Virus Definition version under dynamic subfolder
                var rk1 = new ScRegKey();
                rk1.SystemView = SystemView.Both;
                rk1.Collect = ScRegKey.CollectType.AllNamed;
                rk1.ExpandBy = ExpandBy.None;
                // No expansion is applied, so the GUID text is placed between the fixed prefix and
                // suffix exactly as read from the product settings.
                rk1.Key = @"HKLM\SOFTWARE\Selsarex\" + appGuid + @"\SharedDefs";
                var rk2 = new ScRegKey();
                rk2.SystemView = SystemView.Both;
                rk2.Collect = ScRegKey.CollectType.AllNamed;
                rk2.ExpandBy = ExpandBy.None;
                rk2.Key = @"HKLM\SOFTWARE\Selsarex\" + appGuid + @"\ProductInfo";
                sc.Keys.Add(rk1);
                sc.Keys.Add(rk2);
                sc.DirectCmd(new ObjectName(this), base.Name, this);
                return sc.CmdStatus;
            }

            catch (Exception e)
            {
                // Exceptions are reported to the database and mapped to CommandFailure.
                e.ReportToAlvovio(base.Db);

                return SdCmdTbl.Status.CommandFailure;
            }
        }

    }
}
