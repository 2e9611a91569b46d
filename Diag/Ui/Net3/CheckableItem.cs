/*
 * Models check boxes with three states. CheckableItem holds one state and raises one of three
 * events on each real change. CheckableCollection subscribes to those events on every item it
 * holds and recomputes its own state from theirs. It raises its own events only when that computed
 * state changes, so a collection can be nested as an item of another collection. Every change to
 * the list goes through Insert, RemoveAt or Clear, which subscribe or unsubscribe the item and
 * then announce the change, the new Count and the recomputed state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// An item with a check box: checked, unchecked or indeterminate (null), each change
    /// notified and announced by its event.
    /// </summary>
    public class CheckableItem : NotifyPropertyChanged, ICheckable
    {
        private bool? _IsChecked = false;

        public bool? IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Setting the same value raises no notification and no event.
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
                if (value == true)
                    Checked.FireEvent(this, EventArgs.Empty);
                else if (value == false)
                    Unchecked.FireEvent(this, EventArgs.Empty);
                else
                    MadeIndeterminate.FireEvent(this, EventArgs.Empty);
            }
        }

        public event EventHandler Checked;
        public event EventHandler Unchecked;
        public event EventHandler MadeIndeterminate;
    }

    /// <summary>
    /// A list of check box items that is itself a check box: checked when every item is, unchecked
    /// when none is, indeterminate (null) otherwise; checking it checks every item. Changes of the
    /// list are announced (INotifyCollectionChanged), and of IsChecked when an item changes.
    /// </summary>
    public class CheckableCollection<T> : NotifyPropertyChanged, ICheckable, IList<T>, INotifyCollectionChanged where T : ICheckable
    {
        readonly List<T> _Items = new List<T>();
        /// <summary>
        /// The state last announced; false matches the empty list, whose IsChecked is false.
        /// </summary>
        bool? _LastIsChecked = false;

        public event EventHandler Checked;
        public event EventHandler Unchecked;
        public event EventHandler MadeIndeterminate;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool? IsChecked
        {
            get
            {
                if (_Items.Count == 0)
                    return false;
                // Items true, true give true; true, false give null; any null item gives null.
                bool? first = _Items[0].IsChecked;
                foreach (var item in _Items)
                    if (item.IsChecked != first || item.IsChecked == null)
                        return null;
                return first;
            }
            set
            {
                // Each item's own event recomputes the state as it goes. Checking two unchecked
                // items raises MadeIndeterminate after the first and Checked after the second.
                foreach (var item in _Items)
                    item.IsChecked = value;
                // Covers the case where no item event is raised, such as an empty list or items
                // that already had the value.
                ItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Sorts the items by their own order (IComparable).</summary>
        public void Sort()
        {
            // Reset, since the whole order may change. The checked state does not depend on order,
            // so it is not recomputed.
            _Items.Sort(Comparer<T>.Default);
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void ItemChanged(object sender, EventArgs e)
        {
            var value = IsChecked;
            // Only a change of the computed state is announced; items changing without changing it
            // are silent.
            if (value == _LastIsChecked)
                return;
            _LastIsChecked = value;
            OnPropertyChanged("IsChecked");
            if (value == true) Checked.FireEvent(this, EventArgs.Empty);
            else if (value == false) Unchecked.FireEvent(this, EventArgs.Empty);
            else MadeIndeterminate.FireEvent(this, EventArgs.Empty);
        }

        void Hook(T item, bool add)
        {
            if (add) { item.Checked += ItemChanged; item.Unchecked += ItemChanged; item.MadeIndeterminate += ItemChanged; }
            else { item.Checked -= ItemChanged; item.Unchecked -= ItemChanged; item.MadeIndeterminate -= ItemChanged; }
        }

        void Changed(NotifyCollectionChangedEventArgs e)
        {
            // Adding an unchecked item to a list of checked items ends here with
            // MadeIndeterminate.
            if (CollectionChanged != null) CollectionChanged(this, e);
            OnPropertyChanged("Count");
            ItemChanged(this, EventArgs.Empty);
        }

        public T this[int index]
        {
            get { return _Items[index]; }
            // Replacing is a Remove followed by an Add, each announced and each recomputing the
            // state.
            set { RemoveAt(index); Insert(index, value); }
        }

        public int Count { get { return _Items.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(T item) { Insert(_Items.Count, item); }

        public void Insert(int index, T item)
        {
            _Items.Insert(index, item);
            Hook(item, true);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            var item = _Items[index];
            _Items.RemoveAt(index);
            // Unsubscribed so that the removed item no longer changes this collection's state.
            Hook(item, false);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public bool Remove(T item)
        {
            int index = _Items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            // Every item is unsubscribed before the list empties, and the change is announced once
            // as a Reset.
            foreach (var item in _Items)
                Hook(item, false);
            _Items.Clear();
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public int IndexOf(T item) { return _Items.IndexOf(item); }
        public bool Contains(T item) { return _Items.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { _Items.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return _Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _Items.GetEnumerator(); }
    }
}
