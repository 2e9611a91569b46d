/*
 * Collector that writes a list of views declared in XAML to the database, in list order, each time
 * it runs, and returns Ok.
 */
using System.Collections.Generic;
using System.Windows.Markup;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Framework
{
    [ContentProperty("Views")]
    public class ScViews : Collector
    {
        protected override bool AddNameToSource { get { return true; } }
        public override string ProgressOperation { get { return "CreatingViews_LT".Translate(); } }
        public List<SdvView> Views { get; private set; }

        public ScViews()
        {
            // Each instance starts with a fresh GUID as its name, so unnamed view groups never
            // share a name. A Name set in XAML replaces it, because XAML assigns properties after
            // construction.
            Name = System.Guid.NewGuid().ToString();
            Views = new List<SdvView>();
        }

        public override SdCmdTbl.Status Run()
        {
            foreach( var view in Views )
            {
                view.Write(Db);
            }
            return Status.Ok;
        }
    }
}
