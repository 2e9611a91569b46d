namespace Alvovio.Diag.Ui.Net3
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for ReportPageUi.xaml
  /// </summary>
  public partial class ReportPageUi : UserControl
  {
    public ReportPageUi()
    {
      // Builds the visual tree declared in the XAML.
      InitializeComponent();
    }
  
  }

}
