/*
 * Collects all named values of the SharedDefs and ProductInfo registry keys under the current N360
 * product GUID, in both registry views. It builds two ScRegKey entries, runs them as one ScRegKeys
 * command directly under this collector's name, and returns that command's own status.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class ScN360DateDefinitions : Collector
    {
        override public SdCmdTbl.Status Run()
        {

            try
            {
                var sc = new ScRegKeys();
                string appGuid = N360.CurrentProductSettings.Prod_GUID;

                // Add the special case for N360.  N360 stores Virus Definition version under dynamic subfolder
                var rk1 = new ScRegKey();
                rk1.SystemView = SystemView.Both;
                rk1.Collect = ScRegKey.CollectType.AllNamed;
                rk1.ExpandBy = ExpandBy.None;
                // With ExpandBy.None the GUID is inserted verbatim, so a GUID G yields
                // HKLM\SOFTWARE\Selsarex\G\SharedDefs.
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
                // Any exception, including one from reading the product settings, is reported to
                // the database and turned into CommandFailure.
                e.ReportToAlvovio(base.Db);

                return SdCmdTbl.Status.CommandFailure;
            }
        }

    }
}
