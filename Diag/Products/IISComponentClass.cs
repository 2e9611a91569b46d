/*
 * Holds the name of each IIS component and service that Rpt_IISComponent checks, each held in a
 * settable ScriptItem.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Products;

namespace Alvovio.Diag.Products
{
    public class IISComponentClass : ScriptItem
    {
        public string ComponentName { get; set; }       
    }
    public class IISServiceClass : ScriptItem
    {
        public string ServiceName { get; set; }
    }
}
