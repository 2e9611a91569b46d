/*
 * Shows the details of one process item in a dialog. The constructor creates the view model, which
 * fills every label, reads most values live from the item's process record, formats CPU times once
 * and computes the running time from a command-log entry in the database. Once the window has
 * loaded, it hooks sorting and item clicks on the module list. Two commands copy the module table,
 * or a tab-delimited report followed by that table, to the clipboard.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
   // Interaction logic for ProcessDetailsDlg.xaml
   public partial class ProcessDetailsDlg : System.Windows.Window
   {
      #region ctor

      /// <summary>
      /// InitializeComponent runs first so the XAML exists before the view model is set as
      /// DataContext. The view model keeps this window as its View and reaches its named module
      /// list through it.
      /// </summary>
      public ProcessDetailsDlg( ThreatProcessItem item )
         : base()
      {
         InitializeComponent();
         DataContext = ViewModel = new ProcessDetailsDlgVM( this, item );
      }

      #endregion ctor

      #region Properties
      internal ProcessDetailsDlgVM ViewModel { get; private set; }
      #endregion Properties
   } // public partial class ProcessDetails - Threat Analysis Report

   // ViewModel for the ProcessDetailsDlg
   [Localize]
   class ProcessDetailsDlgVM : WindowViewModel<ProcessDetailsDlg>
   {
      #region Properties
      #region Common Lt Strings
      public LtString Title { get; set; }
      public LtString ProcessDetailsStr { get; set; }
      public LtString MainWindowTitleStr { get; set; }
      public LtString ArchitectureStr { get; set; }
      public LtString OpenHandlesStr { get; set; }
      public LtString PriorityStr { get; set; }
      public LtString TotalRunningTimeStr { get; set; }
      public LtString CpuTimeStr { get; set; }
      public LtString PhysicalMemoryStr { get; set; }
      public LtString VirtualMemoryStr { get; set; }
      public LtString KernelMemoryStr { get; set; }
      public LtString ModulesStr { get; set; }
      #endregion Common Lt Strings

      // Method that takes care of setting the Lt Strings
      private void InitStrings()
      {
         Title = UiNames.ThisApp + " - ProcessDetails_LT";
         // Each label is built from a translation id through LtString.Format, with a trailing
         // colon in the pattern.
         ProcessDetailsStr = LtString.Format( "{1}:", "ProcessDetails_LT" );
         MainWindowTitleStr = LtString.Format( "{1}:", "ProcessMainWindowTitle_LT" );
         ArchitectureStr = LtString.Format( "{1}:", "ProcessArchitecture_LT" );
         OpenHandlesStr = LtString.Format( "{1}:", "OpenHandles_LT" );
         PriorityStr = LtString.Format( "{1}:", "Priority_LT" );
         TotalRunningTimeStr = LtString.Format( "{1}:", "TotalRunningTime_LT" );
         CpuTimeStr = LtString.Format( "{1}:", "CpuTime_LT" );
         PhysicalMemoryStr = LtString.Format( "{1}:", "PhysicalMemory_LT" );
         VirtualMemoryStr = LtString.Format( "{1}:", "VirtualMemory_LT" );
         KernelMemoryStr = LtString.Format( "{1}:", "KernelMemory_LT" );
         ModulesStr = LtString.Format( "{1}:", "Modules_LT" );
         // These two are assigned plain ids, which relies on an implicit conversion from string to
         // LtString.
         CopylisttoclipboardStr = "Copylisttoclipboard_LT";
         CopyreporttoclipboardStr = "Copyreporttoclipboard_LT";
      }

      private ThreatProcessItem _Process;

      /// <summary>
      /// The raw status of the process file, mapped through ToRptStatus for the icon. ProcessStatus
      /// below returns the unmapped value.
      /// </summary>
      public Tables.SdRptTbl.StatusType Status
      {
         get
         {
            return _Process.Status.ToRptStatus();
         }
      }

      public ICommand CopyListToClipBoardCmd { get; set; }
      public LtString CopylisttoclipboardStr { get; private set; }
      public ICommand CopyReportToClipBoardCmd { get; set; }
      public LtString CopyreporttoclipboardStr { get; set; }

      public Tables.SmrLpFileTbl.StatusType ProcessStatus
      {
         get
         {
            return _Process.Status;
         }
      }

      public string ProcessName
      {
         get
         {
            return _Process.Name;
         }
      }

      public string ProcessWindowTitle
      {
         get
         {
            return _Process.Process.WindowTitle;
         }
      }

      [LocalizeFromCollected]
      public LtString ProcessBitness { get; set; }

      public int ProcessHandles
      {
         get
         {
            return _Process.Process.HandleCount;
         }
      }

      public LtString ProcessPriority { get; set; }

      public LtString ProcessRunTime { get; set; }

      public LtString ProcessTotalCpuTime { get; set; }
      public LtString ProcessUserCpuTime { get; set; }
      public LtString ProcessKernelCpuTime { get; set; }

      public string ProcessPhysicalMemory
      {
         get
         {
            // The memory properties read the process record on each get and format the byte count
            // through SdConvert.FormatSize.
            return SdConvert.FormatSize( _Process.Process.WorkingSet );
         }
      }

      public string ProcessVirtualMemory
      {
         get
         {
            return SdConvert.FormatSize( _Process.Process.VirtualMemorySize );
         }
      }

      public string ProcessKernelMemory
      {
         get
         {
            return SdConvert.FormatSize( _Process.Process.NonpagedSystemMemorySize );
         }
      }

      [Localize]
      public System.Collections.ObjectModel.ObservableCollection<ThreatProcessModule> ModuleList { get; private set; }
      #endregion Properties

      #region ctor
      /// <summary>
      /// Strings are initialised first and UpdateIsoText runs only after every LtString, including
      /// the run time, has been assigned, so the translation pass covers them all.
      /// </summary>
      public ProcessDetailsDlgVM( ProcessDetailsDlg view, ThreatProcessItem process )
         : base( view )
      {
         InitStrings(); // To initialize all the strings for language translation

         CopyListToClipBoardCmd = new RelayCommand( o => CopyListToClipboard() );
         CopyReportToClipBoardCmd = new RelayCommand( o => CopyReportToClipboard() );

         _Process = process;
         ProcessBitness = LtString.Format( "Architecture_LT", process.ProcessBit );
         ProcessPriority = LtString.Format( _Process.Process.PriorityClass );
         // The CPU times are formatted once here. For example, 3725 seconds becomes "1h 2m 5s",
         // wrapped with the "total_LT" word.
         ProcessTotalCpuTime = FormatCpuTime( "total_LT", _Process.Process.TotalProcessorTimeSecs );
         ProcessUserCpuTime = FormatCpuTime( "user_LT", _Process.Process.UserProcessorTimeSecs );
         ProcessKernelCpuTime = FormatCpuTime( "kernel_LT", _Process.Process.PrivilegedProcessorTimeSecs );

         ModuleList = process.Modules;

         try
         {
            // The running time is the time of the command-log entry with EntryTypeI 2 from the
            // named source, minus the process start time. It is used only when the start time is
            // known (not DateTime.MinValue) and the entry is not earlier than the start.
            using( var db = App.Current.Sdb.OpenDb() )
            {
               var o_Where = new SqlWhere();
               o_Where.And<int>( Tables.SdCmdLogTbl.EntryTypeI, SqlWhere.Operator.Equals, 2 );
               o_Where.And<string>( Tables.SdCmdLogTbl.Source_LTH, SqlWhere.Operator.Equals, "Alvovio.Diag.Os.ScProcessAll" );
               var o_SdCmdLog = Tables.SdCmdLog.Lookup( db, o_Where );
               if( null != o_SdCmdLog && _Process.Process.StartTime != DateTime.MinValue && o_SdCmdLog.Time >= _Process.Process.StartTime )
               {
                  TimeSpan o_Duration = o_SdCmdLog.Time - _Process.Process.StartTime;
                  // The cast to long drops fractional seconds.
                  ProcessRunTime = FormatTime( (long) o_Duration.TotalSeconds );
               }
            }
         }
         catch( Exception ) { } //Do nothing

         // Set it to unknown after trying to calculate the time
         if( null == ProcessRunTime )
         {
            // The fallback covers a missing log entry, an unknown start time, an entry dated
            // before the start, and any exception swallowed above. ProcessRunTime is therefore
            // never null when the report is built.
            ProcessRunTime = "Unknown_LT";
         }

         UpdateIsoText(); // Sets all the strings for language translation

         Loaded += ProcessDetailsDlgVM_Loaded;
      }
      #endregion ctor

      #region Event Handlers
      /// <summary>
      /// Loaded can fire more than once for a window, so this flag ensures the handlers are
      /// attached only a single time.
      /// </summary>
      bool loaded;
      void ProcessDetailsDlgVM_Loaded( object sender, object eventArgs )
      {
         if( !loaded )
         {
            // The comparison passed in is ignored. Sorting always uses the list control's own
            // Compare.
            View.ModuleList.SortClicked = ( compare_by ) => ModuleList_SortClicked( compare_by );
            View.ModuleList.ItemClick += ModuleList_ItemClick;
            loaded = true;
         }
      }

      /// <summary>
      /// The sender is taken to be the clicked module. A module with no matched file opens no
      /// dialog.
      /// </summary>
      void ModuleList_ItemClick( object sender, MouseButtonEventArgs e )
      {
         // If the file exists, open the File Details Dialog for the file on a click event
         var file = ( sender as ThreatProcessModule ).File;
         if( null != file )
         {
            var o_Dlg = new ThreatItemDetailsDlg( file );
            o_Dlg.ShowDialog();
         }
      }

      void ModuleList_SortClicked( Comparison<ThreatProcessItem> compare_by )
      {
         SortDisplayItems();
      }
      #endregion Event Handlers

      #region Helpers

      void SortDisplayItems()
      {
         // Reorders the collection in place by whatever ordering the view's list currently
         // applies.
         ModuleList.Sort( ( a, b ) => View.ModuleList.Compare( a, b ) );
      }
      /// <summary>
      /// Splits seconds into days, hours, minutes and seconds. Leading zero units are omitted, but
      /// once a larger unit is written, every smaller one follows: 90061 gives "1d 1h 1m 1s", 3605
      /// gives "1h 0m 5s" and 0 gives "0s".
      /// </summary>
      private string FormatTime( long time )
      {
         int days = (int) ( time / 86400 );
         int hours = (int) ( time / 3600 % 24 );
         int minutes = (int) ( time / 60 % 60 );
         int seconds = (int) ( time % 60 );

         string o_RunTime = "";

         if( days > 0 ) o_RunTime += "{0}d ".FormatInvariant( days );
         if( hours > 0 || o_RunTime.Length > 0 ) o_RunTime += "{0}h ".FormatInvariant( hours );
         if( minutes > 0 || o_RunTime.Length > 0 ) o_RunTime += "{0}m ".FormatInvariant( minutes );
         o_RunTime += "{0}s".FormatInvariant( seconds );

         return o_RunTime;
      }

      private string FormatCpuTime( string ltid, long time )
      {
         return LtString.Format( "WordParen_LT", FormatTime( time ), ltid );
      }

      private void CopyListToClipboard()
      {
         var o_Text = View.ModuleList.GetTabDelimitedText();
         SdClipboard.SetData( DataFormats.UnicodeText, o_Text.ToString() );
      }

      /// <summary>
      /// Each line is a label and a value separated by tabs. The architecture, handle and priority
      /// lines carry a second label and value pair for the memory figures. A blank line separates
      /// the header from the module table.
      /// </summary>
      private void CopyReportToClipboard()
      {
         StringBuilder o_Text = new StringBuilder();
         o_Text.AppendLine( ProcessDetailsStr.Text + "\t" + ProcessName );
         o_Text.AppendLine( MainWindowTitleStr.Text + "\t" + ProcessWindowTitle );
         o_Text.AppendLine( ArchitectureStr.Text + "\t" + ProcessBitness.Text + "\t" + PhysicalMemoryStr.Text + "\t" + ProcessPhysicalMemory );
         o_Text.AppendLine( OpenHandlesStr.Text + "\t" + ProcessHandles.ToString() + "\t" + VirtualMemoryStr.Text + "\t" + ProcessVirtualMemory );
         o_Text.AppendLine( PriorityStr.Text + "\t" + ProcessPriority.Text + "\t" + KernelMemoryStr.Text + "\t" + ProcessKernelMemory );
         o_Text.AppendLine( TotalRunningTimeStr.Text + "\t" + ProcessRunTime.Text );
         o_Text.AppendLine( CpuTimeStr.Text + "\t" + ProcessTotalCpuTime.Text );
         o_Text.AppendLine( "\t" + ProcessUserCpuTime.Text );
         o_Text.AppendLine( "\t" + ProcessKernelCpuTime.Text );
         o_Text.AppendLine();
         o_Text.Append( View.ModuleList.GetTabDelimitedText() );
         SdClipboard.SetData( DataFormats.UnicodeText, o_Text.ToString() );
      }
      #endregion Helpers
   } //class ProcessDetailsDlgVM : WindowViewModel<ProcessDetailsDlg>
} //namespace Alvovio.Diag.Ui.Net3
