/*
 * A formatter that writes nothing, mapped to elements that produce no output.
 */
namespace Alvovio.Diag.Document.Word
{
    internal class NoFormatter : Formatter<Element>
    {
        protected override void OnAdd(Element element, WordDocSettings wordDocSettings) {}
    }
}
