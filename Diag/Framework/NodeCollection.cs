/*
 * A Collection<T> that hooks into insert and replace, so every INode placed in it gets the owning
 * node as its parent. Removing an item does not touch its parent.
 */
using System;
using System.Collections.ObjectModel;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Child nodes of a script node; each node added gets the owner as its parent.
    /// </summary>
    public class NodeCollection<T> : Collection<T>
    {
        private readonly INode _Parent;

        /// <summary>
        /// With no owner given, items are stored without any parent being set.
        /// </summary>
        public NodeCollection()
        {
        }

        public NodeCollection(INode parent)
        {
            _Parent = parent;
        }

        protected override void InsertItem(int index, T item)
        {
            SetParent(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            SetParent(item);
            base.SetItem(index, item);
        }

        /// <summary>
        /// Items that are not INode are stored unchanged.
        /// </summary>
        private void SetParent(T item)
        {
            var node = item as INode;
            if (node != null && _Parent != null) node.SetParent(_Parent);
        }
    }

    [Serializable]
    public class NodeNotFoundException : Exception
    {
        public NodeNotFoundException(string message) : base(message) { }
    }
}
