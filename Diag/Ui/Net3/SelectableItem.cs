using System;
using System.ComponentModel;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// An item that can be the selected one of a SingleSelectionCollection.
    /// </summary>
    public interface ISelectable : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }
        event EventHandler Selected;
        event EventHandler Deselected;
    }

    public class SelectableItem : NotifyPropertyChanged, ISelectable
    {
        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetSelected(this, value, ref _IsSelected, Selected, Deselected); }
        }

        public event EventHandler Selected;
        public event EventHandler Deselected;

        /// <summary>
        /// Stores a change of selection, notifies IsSelected and fires Selected or Deselected; a
        /// value equal to the stored one does nothing.
        /// </summary>
        public static void SetSelected(ISelectable item, bool value, ref bool field, EventHandler selected, EventHandler deselected)
        {
            if (field == value)
                return;
            field = value;
            var notify = item as IOnPropertyChanged;
            if (notify != null)
                notify.OnPropertyChanged("IsSelected");
            (value ? selected : deselected).FireEvent(item, EventArgs.Empty);
        }
    }
}
