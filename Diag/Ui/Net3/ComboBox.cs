using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Behaves like the framework ComboBox apart from the focus handler below.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            //.NET 3.0 BUG: Testing revealed instances where a combobox that receives keyboard focus
            //generates a NullReferenceException when its super is called in OnIsKeyboardFocusWithinChanged
            //BUG ISSUE: http://j.mp/d2ea70

            //This bug should only cause issues in the popup item (see ComboBox.xaml) - our custom class
            //now passes the exception until the bug is fixed.
            try
            {
                base.OnIsKeyboardFocusWithinChanged(e);
            }
            catch(NullReferenceException)
            { 
                // Only NullReferenceException is caught; any other exception from the base handler
                // still propagates.
                return;
            }
        }
    }
}
