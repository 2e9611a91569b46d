/*
 * Keeps at most one selected item in an observable list by listening to each item's Selected and
 * Deselected events while it is in the list. Adding items subscribes those handlers and removing
 * them unsubscribes them. A removed selected item clears SelectedItem. When an item becomes
 * selected, SelectedItem switches to it first and the previous item is then deselected. Each
 * change of SelectedItem is raised on the collection's own PropertyChanged event and also through
 * the base class.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A list in which at most one item is selected: selecting an item deselects the one
    /// selected before; SelectedItem follows and is notified.
    /// </summary>
    public class SingleSelectionCollection<T> : ObservableCollection<T> where T : class, ISelectable
    {
        private T _SelectedItem;

        public new event PropertyChangedEventHandler PropertyChanged;

        public T SelectedItem
        {
            get { return _SelectedItem; }
            // The setter only changes an item's IsSelected; _SelectedItem itself changes when that
            // item's Selected or Deselected event reaches the handlers below.
            set
            {
                if (value != null)
                    value.IsSelected = true;
                else if (_SelectedItem != null)
                    _SelectedItem.IsSelected = false;
            }
        }

        protected virtual void OnItemAdded(T item) { }
        protected virtual void OnItemRemoved(T item) { }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Selected -= Item_Selected;
                    item.Deselected -= Item_Deselected;
                    if (item == _SelectedItem)
                        SetSelectedItem(null);
                    OnItemRemoved(item);
                }
            }
            // Clear raises Reset without OldItems, so the selection is dropped here when the
            // selected item is no longer in the list.
            if (e.Action == NotifyCollectionChangedAction.Reset && _SelectedItem != null && !Contains(_SelectedItem))
                SetSelectedItem(null);
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Selected += Item_Selected;
                    item.Deselected += Item_Deselected;
                    OnItemAdded(item);
                    // An item added already selected takes over the selection; with several such
                    // items in one change, the last one wins.
                    if (item.IsSelected)
                        Item_Selected(item, EventArgs.Empty);
                }
            }
            base.OnCollectionChanged(e);
        }

        void Item_Selected(object sender, EventArgs e)
        {
            T item = (T)sender;
            T old = _SelectedItem;
            if (old == item)
                return;
            // Setting the new item before deselecting old means old's Deselected event finds it no
            // longer current and leaves the new choice in place.
            SetSelectedItem(item);
            if (old != null)
                old.IsSelected = false;
        }

        void Item_Deselected(object sender, EventArgs e)
        {
            if (sender == _SelectedItem)
                SetSelectedItem(null);
        }

        void SetSelectedItem(T item)
        {
            _SelectedItem = item;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("SelectedItem"));
            OnPropertyChanged(new PropertyChangedEventArgs("SelectedItem"));
        }
    }
}
