/*
 * A radio button group control whose XAML child content goes into Items via the ContentProperty
 * attribute. The inner Collection keeps the items in a list. It subscribes to PreviewKeyDown on
 * every RadioButton as it is added, and unsubscribes as it is removed, replaced or cleared. The Up
 * and Down keys then move the checked state and focus to the previous or next RadioButton in list
 * order. Each instance gets its own number from a static counter and exposes it as GroupName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    [System.Windows.Markup.ContentProperty("Items")]
    public partial class RadioButtonGroup : Control
    {
        public RadioButtonGroup()
        {
            // The static counter is pre-incremented, so the first group gets "1", the second "2",
            // and so on, giving each instance a distinct GroupName.
            _serial = ++NextSerial;
            InitializeComponent();
        }

        public IList Items
        {
            get { return _Items; }
        }
        /// <summary>
        /// Items that are not RadioButtons are stored and enumerated but never hooked, and they are
        /// skipped during key navigation.
        /// </summary>
        private class Collection : ICollection<object>, IList<object>, IList
        {
            int IList.Add(object item)
            {
                Hook(item as RadioButton);
                return ((IList)_List).Add(item);
            }
            void IList.Remove(object item) 
            { 
                Remove(item);
            }

            #region IList Members

            bool IList.IsFixedSize
            {
                get { return ((IList)_List).IsFixedSize; }
            }

            #endregion


            #region ICollection Members

            void ICollection.CopyTo(Array array, int index)
            {
                ((ICollection)_List).CopyTo(array, index);
            }

            object ICollection.SyncRoot
            {
                get { return ((ICollection)_List).SyncRoot; }
            }

            bool ICollection.IsSynchronized
            {
                get { return ((ICollection)_List).IsSynchronized; }
            }

            #endregion

            #region IList<object> Members

            public int Count
            {
                get { return _List.Count; }
            }

            public bool IsReadOnly
            { 
                get { return false; } 
            }

            public bool Contains(object item)
            {
                return _List.Contains(item);
            }

            public void CopyTo(object[] array, int arrayIndex)
            {
                _List.CopyTo(array, arrayIndex);
            }

            public int IndexOf(object item)
            {
                return _List.IndexOf(item);
            }

            public void Insert(int index, object item)
            {
                _List.Insert(index, item);
                Hook(item as RadioButton);
            }

            public void RemoveAt(int index)
            {
                // The old item is unhooked before removal because UnhookAt reads it from the list
                // by index.
                UnhookAt(index);
                _List.RemoveAt(index);
            }

            public object this[int index]
            {
                get
                {
                    return _List[index];
                }
                set 
                {
                    // Unhooking the old item before storing the new one keeps each hooked button
                    // subscribed exactly once.
                    UnhookAt(index);
                    _List[index] = value;
                    Hook(value as RadioButton);
                }
            }

            public void Add(object item)
            {
                _List.Add(item);
                Hook(item as RadioButton);
            }

            public void Clear()
            {
                foreach (var o in _List)
                {
                    Unhook(o as RadioButton);
                }
                _List.Clear();
            }

            /// <summary>
            /// Only the first matching entry is removed. A missing item returns false without
            /// touching any handler.
            /// </summary>
            public bool Remove(object item)
            {
                int index = _List.IndexOf(item);
                if (index < 0) return false;

                Unhook(_List[index] as RadioButton);
                _List.RemoveAt(index);
                return true;
            }

            #endregion

            #region IEnumerable<object> Members

            public IEnumerator<object> GetEnumerator()
            {
                return _List.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _List.GetEnumerator();
            }

            #endregion

            private void UnhookAt(int index)
            {
                // An out-of-range index skips unhooking here; the list operation that follows then
                // reports the bad index.
                if (0 <= index && index < Count)
                {
                    Unhook(_List[index] as RadioButton);
                }
            }

            private List<object> _List = new List<object>();

            private void Hook(RadioButton b)
            {
                if (b != null)
                    b.PreviewKeyDown += b_PreviewKeyDown;
            }

            private void Unhook(RadioButton b)
            {
                if (b != null)
                    b.PreviewKeyDown -= b_PreviewKeyDown;
            }

            /// <summary>
            /// One handler instance is shared by all buttons in the collection. Marking the event
            /// handled only when a move happened lets Up and Down keep their default behaviour at
            /// either end of the list.
            /// </summary>
            void b_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Down)
                {
                    e.Handled = MoveNext();
                }

                if (e.Key == Key.Up)
                {
                    e.Handled = MovePrevious();
                }
            }

            /// <summary>
            /// Finds the first checked button and checks and focuses the next RadioButton after it.
            /// Example: with A, B, C and B checked, Down selects C; pressing Down again on C finds
            /// no later button and returns false. If nothing is checked, it also returns false.
            /// </summary>
            private bool MoveNext()
            {
                bool validFlag = false;

                foreach (var o in _List)
                {
                    RadioButton b = o as RadioButton;
                    if (b != null)
                    {
                        if (validFlag)
                        {
                            b.IsChecked = true;
                            b.Focus();

                            return true;
                        }
                        if (b.IsChecked == true)
                        {
                            validFlag = true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Remembers the last RadioButton seen before reaching a checked one. Example: with A,
            /// B, C and C checked, Up selects B. If the first button is checked, valid is still
            /// null there, so the checked button is skipped and the method returns false.
            /// </summary>
            private bool MovePrevious()
            {
                RadioButton valid = null;

                foreach (var o in _List)
                {
                    RadioButton b = o as RadioButton;
                    if (b != null)
                    {
                        if (b.IsChecked == true)
                        {
                            if (valid == null) continue;

                            valid.IsChecked = true;
                            valid.Focus();

                            return true;
                        }

                        valid = b;
                    }
                }

                return false;
            }
        }

        int _serial;
        Collection _Items = new Collection();

        static int NextSerial = 0;

        /// <summary>
        /// For the orientation of the buttons in the group
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(RadioButtonGroup),
            new PropertyMetadata(Orientation.Vertical));

        public string GroupName
        {
            // The value is the per-instance serial as text, fixed at construction.
            get { return _serial.ToString(); }
        }
    }
}
