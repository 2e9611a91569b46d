/*
 * Contract for formatting an Element into Word content with WordDocSettings; BeforeItems returns a
 * settings object, while AddToDocx and SetBookmark return nothing.
 */
using System.Diagnostics.CodeAnalysis;

namespace Alvovio.Diag.Document.Word
{
    [SuppressMessage("Microsoft.Naming", "CA1708:IdentifiersShouldDifferByMoreThanCase")]
    interface IFormatter
    {
        void AddToDocx(Element element, WordDocSettings wordDocSettings);
        WordDocSettings BeforeItems(Element element, WordDocSettings wordDocSettings);
        void SetBookmark(Element element, WordDocSettings wordDocSettings);
    }
}
