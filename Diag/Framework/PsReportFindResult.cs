/*
 * Holds a parent and a child PsReport as a pair; both are set only by the constructor.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Framework
{
    public class PsReportFindResult
    {
        public PsReport Parent { get; private set; }
        public PsReport Child { get; private set; }

        public PsReportFindResult(PsReport parent, PsReport child)
        {
            this.Parent = parent;
            this.Child = child;
        }
    }
}
