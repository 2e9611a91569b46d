using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help.ScriptEngine;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Scan options control: a group check box over a list of optional script check boxes.
    /// </summary>
    public partial class ScanOptions : UserControl
    {
        /// <summary>
        /// From xaml: Options="{Binding OptionsVM, Mode=TwoWay}".
        /// Each time this property changes, OnOptionsBindingChanged refreshes the group check box state.
        /// The #OptionsVM.Item created from set of #OptionalScript.
        /// </summary>
        public static DependencyProperty OptionsProperty =
            DependencyProperty.Register("Options", typeof(ScanOptions.Item), typeof(ScanOptions),
                                        new FrameworkPropertyMetadata(null, OnOptionsBindingChanged));

        public ScanOptions.Item Options
        {
            get
            {
                return GetValue(OptionsProperty) as ScanOptions.Item;
            }
            set
            {
                SetValue(OptionsProperty, value);
            }
        }

        /// <summary>
        /// Runs whenever the bound Options object is replaced and recomputes the group box from the
        /// new items.
        /// </summary>
        private static void OnOptionsBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScanOptions)d).Options.OnOptionClicked();
        }

        /// <summary>
        /// To use it: call the constructor and init the options control with an option list of #OptionalScript.
        /// OnOptionClicked: 
        ///     Sets the group check box to checked, unchecked or undetermined from the items' #IsEnabled state.
        /// OnClickAll:
        ///     Sets every item's #IsEnabled to the group check box value.
        /// </summary>
        public ScanOptions()
        {
            InitializeComponent();
            // Only LayoutRoot gets this control as DataContext. The control's own DataContext
            // stays with the parent, so the Options binding still resolves against the parent's
            // view model.
            LayoutRoot.DataContext = this;
        }

        #region Event Handlers
        // XAML Event Handler
        private void OnClickAll(object sender, RoutedEventArgs e)
        {
            // Pushes the group box value down to every item.
            Options.OnClickAll();
        }

        // XAML Event Handler
        private void OnClickOption(object sender, RoutedEventArgs e)
        {
            // A single item change can turn the group box to checked, unchecked or indeterminate.
            Options.OnOptionClicked();
        }

        // XAML Event Handler
        private void ScanOptions_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Recomputes the group box on load for items that changed before the control was
            // shown.
            Options.OnOptionClicked();
        }
        #endregion
        
        /// <summary>
        /// Simple binding wrapper model object
        /// </summary>
        [Localize]
        public class Item : NotifyPropertyChanged
        {
            /// <summary>
            /// Used by the #OnClickAll for the group option.
            /// </summary>
            private bool? _isAllChecked = null;

            /// <summary>
            /// User interface state binding property.
            /// </summary>
            private ObservableCollection<OptionalScript> _options = null;

            /// <summary>
            /// Interface method, Create: Easy to use, binding object factory.
            /// </summary>
            /// <param name="options"></param>
            /// <returns></returns>
            public static Item Create(IEnumerable<OptionalScript> options, bool isOptionCloned)
            {
                // When isOptionCloned is false, the list holds the caller's own OptionalScript
                // objects, so toggles change them directly. When it is true, it holds the Clone()
                // results.
                var result = new Item {

                    Items = new ObservableCollection<OptionalScript>()
                };

                foreach (var item in options)
                {
                    var newItem = isOptionCloned? item.Clone() : item;
                    result.Items.Add(newItem);
                }

                return result;
            }

            #region Implementation

            /// <summary>
            /// All items enabled gives true, none enabled gives false, and a mix gives null
            /// (indeterminate). For example, 2 of 3 enabled gives null. An empty list gives false.
            /// </summary>
            internal void OnOptionClicked()
            {
                var yesCount = 0; 
                var noCount = 0;

                foreach (var item in Items)
                {
                    if (item.IsEnabled)
                        ++yesCount;
                    else
                        ++noCount;
                }

                if ((yesCount == 0) || (noCount == 0))
                {
                    IsAllChecked = yesCount > 0;
                }
                else
                {
                    IsAllChecked = null;
                }
            }

            internal void OnClickAll()
            {
                foreach (var item in Items)
                {
                    // An indeterminate (null) group value counts as unchecked, so every item is
                    // disabled.
                    item.IsEnabled = IsAllChecked == true;
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// User interface state binding property.
            /// </summary>
            /// 
            public bool? IsAllChecked
            {
                get { return _isAllChecked; }
                set
                {
                    _isAllChecked = value;
                    OnPropertyChanged("IsAllChecked");
                }
            }

            /// <summary>
            /// User interface state binding property.
            /// </summary>
            public ObservableCollection<OptionalScript> Items
            {
                get { return _options; }
                set
                {
                    _options = value;
                    OnPropertyChanged("Items");
                }
            }

            #endregion
        }
    }
}
