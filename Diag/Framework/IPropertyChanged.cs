using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// An object that reports changes of its properties.
    /// </summary>
    public interface IPropertyChanged
    {
        event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// An object on which a property change can be raised from outside.
    /// </summary>
    public interface IOnPropertyChanged
    {
        void OnPropertyChanged(string propertyName);
    }
}
