namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// A condition checked when a document is rendered (TableRowIf).
    /// </summary>
    public interface IConditional
    {
        bool IsCondition();
    }
}
