/*
 * Collects all named values of the SharedDefs and ProductInfo registry keys under the current NIS
 * product GUID, in both registry views, through one ScRegKeys command run under this collector's
 * name. The progress text is taken from a fresh ScRegKeys, so it matches the generic registry
 * collector.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class ScNISDateDefinitions : Collector
    {
        /// <summary>
        /// A new ScRegKeys is created on each read just to borrow its progress text.
        /// </summary>
        public override string ProgressOperation
        {
            get
            {
                //Look to product database for the text to localize
                return new ScRegKeys().ProgressOperation;
            }
        }

        public override SdCmdTbl.Status Run()
        {

            try
            {
                var sc = new ScRegKeys();
                string appGuid = NIS.CurrentProductSettings.Prod_GUID;

                // Add the special case for NIS. NIS stores Virus Definition version under dynamic subfolder
                var rk1 = new ScRegKey();
                rk1.SystemView = SystemView.Both;
                rk1.Collect = ScRegKey.CollectType.AllNamed;
                rk1.ExpandBy = ExpandBy.None;
                // The GUID is used without expansion; both keys share the same GUID prefix.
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
                // Unlike the sibling definition collectors, a failure here is reported as
                // Incompatible rather than CommandFailure.
                e.ReportToAlvovio(base.Db);

                return SdCmdTbl.Status.Incompatible;
            }
        }
    }
}
