using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
   /// <summary>
   /// Interaction logic for ThreatProcessesPanel.xaml
   /// </summary>
   public partial class ThreatProcessesPanel : UserControl
   {
      #region Properties
      internal ThreatProcessesPanelVM ViewModel { get; private set; }
      #endregion Properties

      #region ctor
      public ThreatProcessesPanel()
      {
         InitializeComponent();
         DataContext = ViewModel = new ThreatProcessesPanelVM( this );
      }

      #endregion ctor
   } // class ThreatProcessesPanel : UserControl

   // ViewModel for the ThreatProcessesPanel
   [Localize]
   public class ThreatProcessesPanelVM : UserControlViewModel<ThreatProcessesPanel>
   {
      #region Properties
      [Localize]
      public ObservableCollection<ThreatProcessItem> DisplayList { get; private set; }
      internal ThreatListPanelVM FileList { get; set; }

      public ICommand CopyToClipBoardCmd { get; set; }
      public LtString CopylisttoclipboardStr { get; private set; }

      #endregion Properties

      #region ctor
      internal ThreatProcessesPanelVM( ThreatProcessesPanel control )
         : base( control )
      {
         DisplayList = new ObservableCollection<ThreatProcessItem>();
         CopyToClipBoardCmd = new RelayCommand( o => CopyListToClipboard() );
         CopylisttoclipboardStr = "Copylisttoclipboard_LT";

         Loaded += ThreatProcessesPanelVM_Loaded;
      }

      // To copy the whole Process List to clipboard
      private void CopyListToClipboard()
      {
         var o_Text = View.ProcessList.GetTabDelimitedText();
         SdClipboard.SetData( DataFormats.UnicodeText, o_Text.ToString() );
      }
      #endregion ctor

      #region Event Handlers
      bool loaded;
      void ThreatProcessesPanelVM_Loaded( object sender, object eventArgs )
      {
         if( !loaded )
         {
            // The items are built on the first Loaded, not in the constructor, because FileList is
            // assigned by the parent view after this panel is constructed.
            ReloadItems();
            View.ProcessList.SortClicked = ( compare_by ) => ProcessList_SortClicked( compare_by );
            View.ProcessList.ItemClick += ProcessList_ItemClick;
            loaded = true;
         }
      }

      void ProcessList_ItemClick( object sender, MouseButtonEventArgs e )
      {
         // Open the Process Details Dialog for the process on a click event
         var o_Dlg = new ProcessDetailsDlg( sender as ThreatProcessItem );
         o_Dlg.ShowDialog();
      }

      void ProcessList_SortClicked( Comparison<ThreatProcessItem> compare_by )
      {
         SortDisplayItems();
      }
      #endregion Event Handlers

      #region Helpers
      /***********************************************  Functions to perform join on the lists of tables  ************************************************/
      /*
       * This function takes in the lists of tables for Processes, Modules, Reps and Detected Items as input and
       * returns a list of 'Processes' where each instance of it is one Process containing paths to all the modules.
       * 
       * Module list contains a list of tables of ProcessModuleTbl associated with the Processes.
       * Reps list contains a list of tables of SmrRepTbl associated with the Modules.
       * Detected Items(Files) list contains a list of tables of SmrLpFileTbl and SmrLpGenericTbl associated with the Modules.
       * 
       * The main idea here is to check if there is a Process in the Process table which is present in the Modules Table. 
       * And that process will contain a list of Modules whose details will be acquired from the file list.
       * 
       * For each process we need to find the number of modules associated with it. Each Module will then have:
       * i. path
       * ii. fileID and other table entries associated with the fileID within SmrRepTbl
       * iii. Additional entries associated with the filesID within SmrLpFileTbl or SmrLpGenericTbl - This is where the trust level is instantiated.
       * 
       */
      internal void ReloadItems()
      {
         // Does nothing until FileList has been set, since module reputation and status come from
         // that panel's items.
         if( null != App.Current && null != FileList )
         {
            using( var o_Db = App.Current.Sdb.OpenDb() )
            {
               // o_Process records the step in progress, so a logged exception says which lookup
               // failed.
               var o_Process = "Getting list of Process";
               try
               {
                  // Get lists from the database
                  var o_ProcessList = new List<Tables.Process>( Tables.Process.LookupList( o_Db ) );

                  o_Process = "Getting list of ProcessModule";
                  var o_ModuleList = new List<Tables.ProcessModule>( Tables.ProcessModule.LookupList( o_Db ) );

                  o_Process = "Getting list of CombinedSmrItem";
                  // This is a copy because AssociateFilesToModules sorts the list in place, and
                  // _AllItems belongs to the other panel.
                  var o_ItemsList = new List<CombinedSmrItem>( FileList._AllItems );

                  o_Process = "Getting list of SmrRep";
                  var o_RepsList = new List<Tables.SmrRep>( Tables.SmrRep.LookupList( o_Db ) );

                  o_Process = "Done getting lists";

                  // Associate the Files to the Modules
                  List<ThreatProcessModule> o_ModuleSet = AssociateFilesToModules( o_RepsList, o_ItemsList, o_ModuleList );

                  // Associate the Modules to the Processes
                  DisplayList = AssociateModulesToProcesses( o_ModuleSet, o_ProcessList );

                  // Evaluate all the items in the list
                  DisplayList.ForEach( item => item.Evaluate() );

                  // Sort DisplayItems
                  SortDisplayItems();

                  // Update and Notify ViewModel
                  UpdateIsoText();
                  // DisplayList was replaced by a new collection rather than filled in place, so
                  // the binding has to be told to pick up the new instance.
                  OnPropertyChanged( nameof( DisplayList ) );
               }
               catch( Exception ex )
               {
                  ex.ReportTo( ReportException.To.Log, o_Process );
               }
            }
         }
      }

      // Function to join the File List to the Module List
      // The join here is ambiguous because the ModuleList does not contain List<> of SmrLpFileItem. It contains the FileId of the module instead
      /* The idea here is to check if the fileID given in each Module and CombinedSmrItem in the lists provided, are the same.
       */
      List<ThreatProcessModule> AssociateFilesToModules( List<Tables.SmrRep> reps, List<CombinedSmrItem> files, List<Tables.ProcessModule> modules )
      {
         // Sort the lists in order to traverse comparison faster. 
         reps.Sort( ( a, b ) => a.FileId.CompareTo( b.FileId ) ); // Primary Key : FileId
         // Files with FileId 0 sort to the front and are always skipped, so they never match a
         // module.
         files.Sort( ( a, b ) => a.FileId.CompareTo( b.FileId ) ); // Primary Key : FileId
         modules.Sort( ( a, b ) => a.FileId.CompareTo( b.FileId ) ); // Column that is associated to the Reps List

         // Set the indices to zero and traverse through the list of modules looking for if their fileIds are present in any of the files that are in the table.

         int i_FileList = 0; // Index for FileList
         int i_ModuleList = 0; // Index for ModuleList
         int i_RepList = 0; // Index for RepList

         var o_ModuleSet = new List<ThreatProcessModule>();

         // do this forever
         while( true )
         {
            // Retrieve the contents of modules that are available. If the index has already exceeded the size, just set it to null!
            var o_Item = ( i_FileList < files.Count ) ? files[ i_FileList ] : null;
            var o_Msu = ( i_ModuleList < modules.Count ) ? modules[ i_ModuleList ] : null;

            // If I've reached the end of the Modules table, exit the loop. I'm done getting all module paths in the process table.
            if( null == o_Msu )
            {
               // Terminate the loop.
               return o_ModuleSet;
            }

            // Once the files run out, each remaining module is added without a file.
            if( null == o_Item )
            {
               //Instantiate the module list
               o_ModuleSet.Add( new ThreatProcessModule( o_Msu, null, null ) );

               // Increment the counter of module
               i_ModuleList++;
            }
            // File does not exist or has been skipped. Move to the next file.
            else if( o_Item.FileId == 0 || o_Item.FileId < o_Msu.FileId )
            {
               // A file whose FileId is below the current module's can match no later module
               // either, because the modules are sorted, so it is dropped.
               i_FileList++;
            }
            // File exists and is not skipped. Compare the FileIDs
            else if( o_Item.FileId == o_Msu.FileId )
            {
               // If these two are equal, then we have a hit. Move along the reps list to the rep for this file
               while( i_RepList < reps.Count )
               {
                  // Two cases here:
                  // First Case: This rep is valid but less than the file.FileId, then check next rep
                  if( reps[ i_RepList ].FileId < o_Msu.FileId )
                  {
                     // Skip to the next rep, if I reached the end of the list, then I'll just break free as the current value
                     // for the module set has already been set
                     i_RepList++;
                  }
                  // Second Case: we've reached an FileId in reps that is higher than in the module. Stop and assign the rep to the file.
                  else
                  {
                     // The rep found here may have a FileId higher than the module's; it is used
                     // below only when its FileId is the module's.
                     break;
                  }
               }

               // This should set the object or null if no rep in the list has this file's FileId
               var o_Rep = ( i_RepList < reps.Count && reps[ i_RepList ].FileId == o_Msu.FileId ) ? reps[ i_RepList ] : null;

               // Instantiate a set of Module items with this contents.
               // This will associate the Modules to the file that they contain.
               if( o_Rep != null )
               {
                  // Writes the rep onto the shared CombinedSmrItem, which the other panel also
                  // holds, so the change is visible there too.
                  o_Item.SmrRep = o_Rep;
               }
               // i_FileList is not advanced, so several modules with the same FileId all match the
               // same file.
               o_ModuleSet.Add( new ThreatProcessModule( o_Msu, o_Item, o_Rep ) );

               // increment the loop for the next module.
               i_ModuleList++;
            }
            // No file matches this module. Add it without a file and get the next Module.
            else
            {
               o_ModuleSet.Add( new ThreatProcessModule( o_Msu, null, null ) );
               i_ModuleList++;
            }
         }
      }

      /// <summary>
      /// Another merge join, this time on ProcessId. Every process is emitted, even one with no
      /// modules, and a module whose ProcessId has no matching process is dropped.
      /// </summary>
      ObservableCollection<ThreatProcessItem> AssociateModulesToProcesses( List<ThreatProcessModule> modules, List<Tables.Process> processes )
      {
         modules.Sort( ( a, b ) => a.ProcessId.CompareTo( b.ProcessId ) ); // Primary Key : ProcessId
         processes.Sort( ( a, b ) => a.ProcessId.CompareTo( b.ProcessId ) ); // Column that is associated with the ModuleList

         // Set the indices to zero and traverse through the list of modules looking for if their ProcessIds are present in any of the processes that are in the table.

         int i_ModuleList = 0; // Index for ModuleList
         int i_ProcessIndexList = 0; // Index for ProcessIdList

         var o_DisplayNames = new ObservableCollection<ThreatProcessItem>();

         Tables.Process o_Process = null;
         ThreatProcessItem dname = null;
         // do this forever
         while( true )
         {
            // Set the index of the process list to the required value
            if( null == dname )
            {
               // Get the process if there is another process
               o_Process = ( i_ProcessIndexList < processes.Count ) ? processes[ i_ProcessIndexList ] : null;

               // If we reached the end of the process list, break free of the infinite while loop.
               if( null == o_Process )
               {
                  break;
               }

               // Instantiate the ThreatProcessItem
               dname = new ThreatProcessItem( o_Process );
            }

            // Retrieve the contents of modules that are available. If the index has already exceeded the size, just set it to null!
            var o_Mod = ( i_ModuleList < modules.Count ) ? modules[ i_ModuleList ] : null;

            // If I've reached the end of the Module table, exit the loop. I'm done getting all files in the process table.
            if( null == o_Mod || o_Mod.ProcessId > o_Process.ProcessId )
            {
               // add the process if it was instantiated
               if( dname != null )
               {
                  o_DisplayNames.Add( dname );
               }

               // this process has been dealt with. Move on to the next one
               i_ProcessIndexList++;

               // this module is assigned to another process. make note of it
               dname = null;
            }
            // Module has not been matched to this process. Move down the modules
            else if( o_Mod.ProcessId < o_Process.ProcessId )
            {
               i_ModuleList++;
            }
            // This is a hit. Add it to the module list
            else
            {
               dname.Modules.Add( o_Mod );

               // increment the loop for the next Module
               i_ModuleList++;
            }
         }

         // Add the last process if it was instantiated
         if( dname != null )
         {
            o_DisplayNames.Add( dname );
         }

         return o_DisplayNames;
      }
      /**************************************  Function definitions for the join have ended ****************************************/

      void SortDisplayItems()
      {
         DisplayList.Sort( ( a, b ) => View.ProcessList.Compare( a, b ) );
      }
      #endregion Helpers
   } // public class ThreatProcessesPanelVM : UserControlViewModel<ThreatProcessesPanel>
} // namespace Alvovio.Diag.Ui.Net3
