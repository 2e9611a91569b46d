/*
 * Reporter whose Source and ShortName come from ForProduct and whose AddKb prefixes _LT-suffixed
 * arguments with the product.
 */
using System;

using Alvovio.Help;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public abstract class GenericReporter : ReporterEx
    {
        protected sealed override bool AddNameToSource { get { return false; } }

        /// <summary>
        /// A value ending in _LT becomes "|? " + ForProduct + "_" + value + "|" + value; with
        /// ForProduct P, "Intro_LT" gives "|? P_Intro_LT|Intro_LT". Other values pass through
        /// unchanged.
        /// </summary>
        protected void AddKb(string title, int reportSubGuid, string purpose, string destUrl_ltid)
        {
            if(title.EndsWith("_LT"))
                title = "|? " + ForProduct + "_" + title + "|" + title;
            if(destUrl_ltid.EndsWith("_LT"))
                destUrl_ltid = "|? " + ForProduct + "_" + destUrl_ltid + "|" + destUrl_ltid;
            
            base.AddKb(title, reportSubGuid, purpose, destUrl_ltid);
        }

        public override ObjectName Source
        {
            get
            {
                return new ObjectName(this, ForProduct);
            }
        }

        public override string ShortName
        {
            get
            {
                return ForProduct;
            }
        }
    }
}
