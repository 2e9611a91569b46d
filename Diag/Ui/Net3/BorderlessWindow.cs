using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A dialog window without the system frame; its XAML draws its own title and buttons.
    /// </summary>
    public class BorderlessWindow : Window
    {
        public BorderlessWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
