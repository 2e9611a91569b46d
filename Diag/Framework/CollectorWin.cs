/*
 * Base for collectors whose constructor marks them as Windows-only through OS.
 */
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Framework
{
    public abstract class CollectorWin : Collector
    {
        protected CollectorWin() : base() { OS = Alvovio.Help.Globals.PlatformId.Windows; }
    }
}
