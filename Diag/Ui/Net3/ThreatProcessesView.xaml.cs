using System.Windows.Controls;
using static Alvovio.Diag.Framework.Language;

namespace Alvovio.Diag.Ui.Net3
{
   /// <summary>
   /// Interaction logic for ThreatProcessesView.xaml
   /// </summary>
   public partial class ThreatProcessesView : UserControl
   {
      #region ctor
      public ThreatProcessesView()
      {
         InitializeComponent();
         // Links the processes panel to the detected-items panel, whose items supply each module's
         // file data. This must happen before the processes panel loads, because ReloadItems does
         // nothing while FileList is null.
         ProcessesPanel.ViewModel.FileList = DetectedItemsPanel.ViewModel;
      }
      #endregion ctor
   } // class ThreatProcessesView : UserControl
} // namespace Alvovio.Diag.Ui.Net3
