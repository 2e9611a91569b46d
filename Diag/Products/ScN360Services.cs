/*
 * Collects the N360 service list through an ScServices command, named after this collector or,
 * when Name is null, after the product short name plus "SepServices". It returns Success whatever
 * that command's status is, and any exception is reported and becomes CommandFailure.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products {
    public class ScN360Services : Collector {
        public ScN360Services() : base() { }

        override public SdCmdTbl.Status Run() {
            try {
                ScServices sc = new ScServices(N360Services.CurrentServices);
                sc.DirectCmd(new ObjectName(this), base.Name ?? (N360.CurrentProductSettings.Prod_ShortName + "SepServices"), this);
                return SdCmdTbl.Status.Success;
            } catch (Exception e) {
                e.ReportToAlvovio(base.Db);
                return SdCmdTbl.Status.CommandFailure;
            }
        }
    }
}
