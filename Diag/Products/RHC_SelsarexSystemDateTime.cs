/*
 * Adapts the system date and time check to one product by keying its name and source on
 * ForProduct, setting the two thresholds the base check uses and supplying one help entry.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;

namespace Alvovio.Diag.Products
{
    public class RHC_SelsarexSystemDateTime : RHC_SystemDateTime
    {
        public override string ShortName
        {
            get
            {
                return ForProduct;
            }
        }

        public override ObjectName Source
        {
            get { return (new ObjectName(ForProduct + ".RHC_SelsarexSystemDateTime")); }
        }

        public RHC_SelsarexSystemDateTime() : base() 
        {
            // ForProduct is read in the constructor, so the name uses its value at construction
            // time, while Source and ShortName read it again on each access.
            Name = ForProduct + ".RHC_SelsarexSystemDateTime";
            // Overrides the base thresholds; the error threshold is the larger value, 8 against 2
            // for warnings.
            ErrorThreshold = (8);
            WarningThreshold = (2);
        }

        public override System.Collections.Generic.List<RptKb> RptKbList
        {
            get
            {
                return new System.Collections.Generic.List<RptKb>() { NewKb("", 0, "Check System date time", "https://support.example/sp/en/us/home/current/solutions/v80973375_EndUserProfile_en_us") };
            }
        }
    }
}
