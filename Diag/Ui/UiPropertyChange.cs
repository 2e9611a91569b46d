using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Base of the bindable UI models: property change notification (OnPropertyChanged).
    /// </summary>
    public abstract class UiPropertyChange : NotifyPropertyChanged
    {
    }
}
