using System;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// View model of a UserControl: creates the control when none is given, becomes its
    /// DataContext and follows its Loaded/Unloaded events.
    /// </summary>
    public class UserControlViewModel<T> : ViewModel where T : UserControl
    {
        public T View { get; private set; }

        public UserControlViewModel()
            : this(Activator.CreateInstance<T>())
        {
        }

        public UserControlViewModel(T control)
        {
            View = control;
            Control = control;
            control.DataContext = this;
            control.Loaded += ControlLoaded;
            control.Unloaded += ControlUnloaded;
            ControlCreated();
        }

        /// <summary>
        /// Reads the view model's data again; nothing by default.
        /// </summary>
        public virtual void UpdateViewModel()
        {
        }
    }
}
