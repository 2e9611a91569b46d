/*
 * Small contracts shared by the diagnostic UI: clipboard copying, debug settings, exporting a
 * view's contents, product report details, and the view side of the wizard. Wiz calls
 * IWizViewModel.DisplayWizPanel on each page change and IWizViewModel.Close on Cancel.
 * WizPageViewModel holds an IWizUi reference for drawing pages and buttons.
 */
using System;
using System.ComponentModel;
using System.Text;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
   public interface ICopyToClipBoard
   {
      void CopyToClipboard(StringBuilder clipBoardData);
   }

   public interface IDebugUi
   {
      DebugModel DebugConfig { get; set; }
   }

   public enum ExportOptionAvailability
   {
      Enabled, Disabled, Hidden
   }

   /// <summary>
   /// The values are distinct powers of two, so they combine. For example, ExportSelectedRowsToCSV
   /// | ExportAllRowsToCSV is 4 | 8 = 12, which offers both CSV options.
   /// </summary>
   [Flags]
   public enum ExportableViewOptions
   {
      None = 0,
      ExportItemsToFile = 1,
      ExportItemToExternalApp = 2,
      ExportSelectedRowsToCSV = 4,
      ExportAllRowsToCSV = 8,
      ExportSelectedTextToFile = 16,
      ExportAllTextToFile = 32,
      ExportWinLogEvt = 64,
   }

   public interface IExportableView
   {
      void Export(ExportableViewOptions which);
      SaveFormat DefaultExportFormat { get; }
      /// <summary>
      /// The BackgroundWorker is optional and defaults to null.
      /// </summary>
      bool ExportTo(string path, BackgroundWorker bw = null);
   }

    /// <summary>
    /// UI Dependency - this is for decoupling show product report...
    /// </summary>
    public interface IOpenProductReportPing
    {
        string ShortName { get; }
        ObjectName Source { get; }
        string TitleForReporting { get; }
        CategoryType Category { get; }
    }

   public interface IWizUi
   {
      void DisplayWizButtons();
      void DisplayWizPages();
      void DisplayWizPage(WizPageViewModel page);
   }

   public interface IWizPageStatus
   {
      /// <summary>
      /// Reports whether a page is done, together with whether it is the current page.
      /// </summary>
      void UpdateIsDone(bool isCurrentPage, bool pageIsDone);
   }

   public interface IWizViewModel
   {
      /// <summary>
      /// Wiz sets this to itself in its constructor, right after creating the view model.
      /// </summary>
      IWiz Wiz { get; set; }
      void DisplayWizPanel();
      void Close();
   }
}
