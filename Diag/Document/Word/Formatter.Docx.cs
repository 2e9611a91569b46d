namespace Alvovio.Diag.Document.Word
{
    /// <summary>
    /// The IFormatter side of Formatter: casts the element to T, runs the typed step, then the
    /// element's children with the settings OnBeforeItems gives them.
    /// </summary>
    internal abstract partial class Formatter<T>
    {
        public void AddToDocx(Element element, WordDocSettings wordDocSettings)
        {
            OnAdd((T)element, wordDocSettings);
            AddItems((T)element, BeforeItems(element, wordDocSettings));
        }

        public WordDocSettings BeforeItems(Element element, WordDocSettings wordDocSettings)
        {
            return OnBeforeItems((T)element, wordDocSettings);
        }

        public void SetBookmark(Element element, WordDocSettings wordDocSettings)
        {
            OnSetBookmark((T)element, wordDocSettings);
            SetItemsBookmarks((T)element, BeforeItems(element, wordDocSettings));
        }
    }
}
