/*
 * Code-behind for the generic additional-options page control. The constructor only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag
{
  namespace Ui.Net3.ScanPages
  {
    public partial class AdditionalOptions : UserControl
    {     
      public AdditionalOptions()
      {
        InitializeComponent();        
      }    
    }
  }
}
