/*
 * Base class for the typed Word formatters. A subclass must supply OnAdd and may override
 * OnSetBookmark, which does nothing by default, and OnBeforeItems, which passes settings through
 * by default. AddItems and SetItemsBookmarks visit only the displayed, non-null children of a
 * collection element; AddItems wraps them in the element's style.
 */
namespace Alvovio.Diag.Document.Word
{
    internal abstract partial class Formatter<T> : IFormatter where T : Element
    {
        protected abstract void OnAdd(T element, WordDocSettings wordDocSettings);

        protected virtual void OnSetBookmark(T element, WordDocSettings wordDocSettings){}

        protected virtual WordDocSettings OnBeforeItems(T element, WordDocSettings wordDocSettings)
        {
            return wordDocSettings;
        }

        private void AddItems(T element, WordDocSettings wordDocSettings)
        {
            // Elements that are not collections have no children to visit.
            var collection = element as Collection<Element>;
            if (collection == null) { return; }
            // The push and the pop below are guarded by the same check, so the style stack stays
            // balanced.
            if (element.Style != null) { wordDocSettings.Styles.Push(element.Style); }
            foreach (var t in collection.Items.FindAll(p => p != null && p.IsDisplayed(wordDocSettings))) { t.AddToDocx(wordDocSettings); }
            if (element.Style != null) { wordDocSettings.Styles.Pop(); }
        }

        private void SetItemsBookmarks(T element, WordDocSettings wordDocSettings)
        {
            var collection = element as Collection<Element>;
            if (collection == null) { return; }
            foreach (var t in collection.Items.FindAll(p => p != null && p.IsDisplayed(wordDocSettings))) { t.SetBookmark(wordDocSettings); }
        }
    }
}
