using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// A menu entry's action: run with the entry's LTID, reported under its activity.
    /// </summary>
    public interface IFixAction
    {
        UiActivityType Activity { get; set; }
        void DoFix(string LTID);
    }
}
