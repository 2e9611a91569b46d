/*
 * An element holding a list of child elements of type T, created empty, and exposing them through
 * GetChildren so that Element's Find and FindTop descend into each item.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public abstract class Collection<T> : Element where T : Element
    {
        public List<T> Items { get; set; }

        protected Collection() : base() { Items = new List<T>(); }

        protected override IEnumerable<Element> GetChildren()
        {
            foreach (Element content in Items)
            {
                yield return content;
            }
        }
    }
}
