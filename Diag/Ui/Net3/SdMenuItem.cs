using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// An entry of the main window's menu bar: its text id, its sub-items or the command it runs,
    /// and whether it is checked, enabled and visible. VisibleForReportFileStatuses hides it while
    /// the report state of the application is not one of those given.
    /// </summary>
    public class SdMenuItem : DependencyObject
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SdMenuItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(SdMenuItem), new PropertyMetadata(true));
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(SdMenuItem), new PropertyMetadata(true, (d, e) => ((SdMenuItem)d).UpdateIsShown()));
        static readonly DependencyPropertyKey IsShownPropertyKey = DependencyProperty.RegisterReadOnly("IsShown", typeof(bool), typeof(SdMenuItem), new PropertyMetadata(true));
        public static readonly DependencyProperty IsShownProperty = IsShownPropertyKey.DependencyProperty;

        private OpenReportFileStatus _VisibleForReportFileStatuses = OpenReportFileStatus.All;

        public SdMenuItem()
        {
            if (AppUi3.Current != null)
                AppUi3.Current.OpenReportFileStatusChanged += (s, e) => UpdateIsShown();
        }

        public SdMenuItem(string name, IEnumerable<SdMenuItem> items)
            : this()
        {
            Name = name;
            Items = items;
        }

        public SdMenuItem(string name, Action action)
            : this()
        {
            Name = name;
            Command = new RelayCommand(o => action());
        }

        /// <summary>
        /// The action is given the item's text id.
        /// </summary>
        public SdMenuItem(string name, Action<string> action)
            : this()
        {
            Name = name;
            Command = new RelayCommand(o => action(Name));
        }

        /// <summary>Binds one of the item's properties, as FrameworkElement.SetBinding does.</summary>
        public System.Windows.Data.BindingExpressionBase SetBinding(DependencyProperty dp, System.Windows.Data.BindingBase binding)
        {
            return System.Windows.Data.BindingOperations.SetBinding(this, dp, binding);
        }

        public string Name { get; set; }
        public IEnumerable<SdMenuItem> Items { get; set; }
        public ICommand Command { get; set; }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsHidden
        {
            get { return !IsVisible; }
            set { IsVisible = !value; }
        }

        /// <summary>
        /// Visible and allowed for the current report state; what the menu binds to.
        /// </summary>
        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
        }

        public OpenReportFileStatus VisibleForReportFileStatuses
        {
            get { return _VisibleForReportFileStatuses; }
            set { _VisibleForReportFileStatuses = value; UpdateIsShown(); }
        }

        void UpdateIsShown()
        {
            // None (the Tools menu's own items) ties the item to no report state.
            bool status_ok = AppUi3.Current == null || VisibleForReportFileStatuses == OpenReportFileStatus.None
                || (VisibleForReportFileStatuses & AppUi3.Current.OpenReportFileStatus) != 0;
            SetValue(IsShownPropertyKey, IsVisible && status_ok);
        }
    }
}
