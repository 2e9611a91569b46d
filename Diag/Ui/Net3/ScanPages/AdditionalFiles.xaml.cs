/*
 * Code-behind for the additional-files page control. The constructor only loads its XAML, and
 * AdditionalFilesVM subscribes to the list view's selection changes itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Diag.Os;
using Alvovio.Diag.Ui;
using Alvovio.Help.DC;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
  public partial class AdditionalFiles : UserControl
  {
    public AdditionalFiles()
    {
      InitializeComponent();
    }

    private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }


  }
}
