/*
 * Abstract WPF base for controls that show startup items; subclasses implement Control_Loaded and
 * route their list's selection change to ItemView_SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.QuavoTiaTools
{
    public abstract class StartupItemControl : UserControl
    {
        protected abstract void Control_Loaded(object sender, System.Windows.RoutedEventArgs e);

        /// <summary>
        /// Static, so it fires for a selection change in any instance, always with a null sender.
        /// </summary>
        public static event EventHandler SelectionChanged;

        private void OnSelectionChanged()
        {
            if(SelectionChanged != null)
                SelectionChanged(null, new EventArgs());

        }

        protected void ItemView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged();
        }

        protected IEnumerable StartupItems { get; set; }
    }
}
