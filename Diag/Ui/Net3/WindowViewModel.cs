using System;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// View model of a dialog window: creates the window when none is given, becomes its
    /// DataContext, shows and closes it; the window closing closes the view model.
    /// </summary>
    public class WindowViewModel<T> : ViewModel, IDialog where T : Window
    {
        public T View { get; private set; }

        public WindowViewModel()
            : this(Activator.CreateInstance<T>())
        {
        }

        public WindowViewModel(T window)
        {
            View = window;
            Control = window;
            window.DataContext = this;
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != window)
                window.Owner = Application.Current.MainWindow;
            window.Loaded += ControlLoaded;
            window.Closed += (s, e) => Close(this);
            ControlCreated();
        }

        public bool? ShowDialog()
        {
            return View.ShowDialog();
        }

        public void Show()
        {
            View.Show();
        }

        public virtual void CloseWindow()
        {
            View.Close();
        }
    }
}
