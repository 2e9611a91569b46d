//-----------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Threading;
using Alvovio.Diag;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;

using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using RegValue = Alvovio.Diag.Framework.Win.RegValue;
using LogText = Alvovio.Diag.Reporting.UiActivityType;
using EventLog = Alvovio.Diag.Framework.EventLog;
using EventId = Alvovio.Diag.Framework.EventLog.EventId;

//-----------------------------------------------------------------------------

using SymHelp = Alvovio.Diag.BrileRo;
namespace Alvovio.Diag.Ui
{
  //---------------------------------------------------------------------------
  // Startup Debug
  //---------------------------------------------------------------------------
  internal class StartupDebug
  {
    //-------------------------------------------------------------------------
    // Data members
    //-------------------------------------------------------------------------
    bool _IsDebugEnabled;
    /// <summary>
    /// Product short name taken from the first entry of the XML debug configuration in
    /// ReadDebugConfigurationFromRegistry; RunSepWppDebug, OnScanComplete, Save and the action log
    /// messages all read it afterwards, so it is only meaningful after that read succeeds.
    /// </summary>
    string _productShortName;
    /// <summary>
    /// Signalled when a queued batch of debug actions or the product scan finishes; RunSepWppDebug
    /// blocks on it after each background start and resets it before reuse, since a
    /// ManualResetEvent stays signalled until reset.
    /// </summary>
    private ManualResetEvent _SilentDoneEvent;
    
    //-------------------------------------------------------------------------
    internal void Run(string debugLogFilePath)
    {
      // Done before the database check so that a requested debug log file is set up even when the
      // run stops early.
      VerifyDebugLog(debugLogFilePath);
      if (UserSdb.Current.IsPresent == false)
      {
        DebugLog.Current.Write(DebugLog.EntryType.Error,
                               "Unable to run debug as the database was not created");
        return;
      }

      // Must be set before RunPlugins, which reads it to decide between Enable and Disable for
      // every plugin.
      this._IsDebugEnabled = SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.EnableDebug);
      RunPlugins();
      // The activity type mirrors the same flag, so the ping reports whether this run enabled or
      // disabled debug.
      LogText activityType = this._IsDebugEnabled ? LogText.EnableDebug : LogText.DisableDebug;

      // Send cmdline ping
      SelsarexTelemetry.SendUiPing(activityType.ToString());
    }

    /// <summary>
    /// Verify whether /debuglog path is passed from the installer.
    /// </summary>
    private void VerifyDebugLog(string debugLogFilePath)
    {
      // With no debuglog command-line option the path argument is ignored entirely and no
      // confirmation log is initialized.
      if(false == SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.debuglog))
      {
        return;
      }

      if (string.IsNullOrEmpty(debugLogFilePath))
      {
        // A null or empty path falls back to a file in the user's temp folder named from
        // StartupFilename.NameDateTimeId with a .log extension.
        debugLogFilePath = Path.Combine(OsProperties.Current.UserTempPath, StartupFilename.NameDateTimeId + ".log");
      }

      DebugLogConfirmationMsgs.Current.Initialize(debugLogFilePath, true, true);
    }

    internal void RunPlugins()
    {
      // Each plugin is handled on its own, so one plugin throwing does not stop the rest of the
      // loop.
      foreach (var plugin in PelnoFenucts.Current.Plugins.Values)
      {
        try
        {
          // Plugins without debug logging, or with no current debug settings, are skipped silently
          // with no log entry.
          if (!plugin.HasDebugLogging)
          {
            continue;
          }

          var debugModel = plugin.CurrentDebugSettings;
          if (debugModel == null)
          {
            continue;
          }

          if (this._IsDebugEnabled)
          {
            Enable(debugModel, plugin.ShortName);
          }
          else
          {
            Disable(debugModel, plugin.ShortName);
          }
        }
        catch (Exception exc)
        {
          // The failure is logged as informational with the direction and product, then the full
          // exception text is logged and reported; the loop then continues with the next plugin.
          DebugLog.Current.Write(DebugLog.EntryType.Informational,
              String.Format(
                  "Exception while {0} for product: {1}",
                  this._IsDebugEnabled ? "enabling debug" : "disabling debug", plugin.ShortName));
          DebugLog.Current.Write(DebugLog.EntryType.Exception, exc.ToString());
          exc.ReportToAlvovio();

        }
      }
    }
    //-------------------------------------------------------------------------
    private void Enable(DebugModel debugModel, string shortName)
    {
      // Clears any existing debug state before applying the defaults, so the result does not
      // depend on earlier settings. Note that Commit here is passed restoring: false, while Disable
      // passes true.
      debugModel.DisableDebug();
      debugModel.EnableDefaultDebug();
      debugModel.Commit(restoring: false);
      // Logged only after Commit returns, so an exception from the model skips this line and is
      // handled by the catch in RunPlugins.
      DebugLog.Current.Write(DebugLog.EntryType.Informational,
          String.Format("Enabled cmdline debug for product: {0}", shortName));

    }

    //-------------------------------------------------------------------------
    private void Disable(DebugModel debugModel, string shortName)
    {
      // Only disables and commits with restoring set to true; unlike Enable, no defaults are
      // applied afterwards.
      debugModel.DisableDebug();
      debugModel.Commit(restoring: true);
      DebugLog.Current.Write(DebugLog.EntryType.Informational,
          String.Format("Disabled cmdline debug for product: {0}", shortName));
    }

    /// <summary>
    /// Read key 'SepWppDebugDisableCommand' from Registry.
    /// DWORD value means to disable debug actions.
    /// e.g. value  'DWORD 1' means yes, please DISABLE debug actions
    /// </summary>
    private uint ReadSepWppDebugDisableCommand()
    {
      // Stays 0 unless the registry value exists and equals exactly 1; any other DWORD, including
      // other non-zero values, yields 0 from the final return.
      uint readValue = 0;
      
      // Opened in the 64-bit registry view, the same key ReadDebugConfigurationFromRegistry reads
      // the config path from.
      using (RegKey key = RegKey.Open(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SymHelp", SystemView.Wow64_64Key))
      {
        { 
          RegValue value;
          if (key.TryGetValue("SepWppDebugDisableCommand", out value))
          {
            readValue = value.DwordValue;
            if (readValue == 1)
            {
              try
              {
                // Deleting the value makes the command one-shot: the next poll reads no value and
                // returns 0 again. A failed delete is only reported and 1 is still returned.
                WritableRegKey.DeleteValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SymHelp", "SepWppDebugDisableCommand", SystemView.Wow64_64Key);
              }
              catch (Exception exc)
              {
                exc.ReportTo(ReportException.To.Alvovio);
              }               
              
              return readValue;
            }
          }
        }

      }
      return 0;
    } // end of ReadSepWppDebugDisableCommand()

    private void MakeCmdLogEntry(SdCmdLogTbl.EntryType entryType, string msg)
    {
      // A database connection is opened and disposed for every single entry, so this can be called
      // from any worker thread without sharing a handle.
      using (var db = App.Current.Sdb.OpenDb())
      {
        // The entry's source is this StartupDebug instance, wrapped as an ObjectName.
        var cmdLogEntry = new CmdLogEntry(new ObjectName(this), entryType, msg);
        cmdLogEntry.Write(db);
      }
    }

    internal void RunSepWppDebug(Int32 timeInMinutes, string debugLogFilePath)
    {
      // Same start-up guard as Run: log setup first, then stop when the user database is absent.
      VerifyDebugLog(debugLogFilePath);
      if (UserSdb.Current.IsPresent == false)
      {
        DebugLog.Current.Write(DebugLog.EntryType.Error,
                               "Unable to run debug as the database was not created");
        return;
      }
      // This call also sets _productShortName, which every message below depends on.
      DebugModel debugSettings = ReadDebugConfigurationFromRegistry();
      string msg = "Read debug configuration from XML file is completed";

      // These two messages are written even when the read failed and debugSettings is null; the
      // null check only follows them.
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      if (debugSettings == null ) return;
      msg = "Going to perform Debug Actions ON (enable debug) for " + _productShortName + " product";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Informational, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // Created before the first background start so that StartSingleActionThread finds it when
      // the last action finishes and can signal it.
      _SilentDoneEvent = new ManualResetEvent(false);

      // for debugActionsOn, firstly DebugAction for configuring Debug at System Level is invoked
      List<IDebugActionItem> debugActionsON = new List<IDebugActionItem>
      {
        new ConfigureSystemDebugAction(new CmdControlDebug(debugSettings), true)
      };
      // The system-level action is first in the list, so it runs before every product action; the
      // list is never empty, which the wait below needs.
      debugActionsON.AddRange(debugSettings.DebugActionsOn);

      // The actions run on background workers while this thread blocks on the event until the
      // whole queue has been processed.
      new BackgroundWorker().Do(delegate() { PerformDebugActions(debugActionsON); });
      _SilentDoneEvent.WaitOne();
      
      msg = "Debug Actions ON (enable debug) for " + _productShortName + " product are performed";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // in another 'xx' minutes execute Debug Actions Off
      // check after every 15 seconds whether to execute Debug Actions Off or perform SymDiag again
      long timeinSeconds = timeInMinutes * 60; // sleep in seconds
      // Example: timeInMinutes 2 gives 120 seconds; the loop runs while the total is 0 through
      // 120, so it sleeps 9 times, about 135 seconds, unless the registry command appears first.
      // Zero minutes means wait only for the registry command.
      long sumOfSleepinSeconds = 0;
      
      // Read once before the loop, so a command already present skips all waiting.
      uint disableDebugActions = ReadSepWppDebugDisableCommand();
      while (disableDebugActions == 0 && (timeinSeconds == 0 || sumOfSleepinSeconds <= timeinSeconds))
      {
        System.Threading.Thread.Sleep(new TimeSpan(0, 0, 15));
        sumOfSleepinSeconds += 15;
        disableDebugActions = ReadSepWppDebugDisableCommand();
      }

      //perform 'Debugg Actions Off'
      // execution belongs to here either when;
      // 1. DWORD value is read as 'True' from registry => in this case perform Debug Actions Off
      // 2. or when timer is over => in this case perform Debug Actions Off

      msg = "Going to perform Debug Actions OFF (disable debug actions) for " + _productShortName + " product";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Informational, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);
      // The event is still signalled from the ON batch and must be reset, or the next WaitOne
      // would return at once.
      _SilentDoneEvent.Reset();
      
      // for each debug action, apply current debug configuration for a given product. For this take
      // product plugin again => to update current debug settings! do not use debugSettings (see RunSepWppdebug())
      IProductPlugin plugin = PelnoFenucts.Current.Plugins[this._productShortName];
      // The system action gets the plugin's live settings, while the product actions still come
      // from the debugSettings read at the start.
      List< IDebugActionItem> debugActionsOFF = new List<IDebugActionItem>
      {
        new ConfigureSystemDebugAction(new CmdControlDebug(plugin.CurrentDebugSettings), false)
      };
      debugActionsOFF.AddRange(debugSettings.DebugActionsOff);

      new BackgroundWorker().Do(delegate() { PerformDebugActions(debugActionsOFF); });
      _SilentDoneEvent.WaitOne();

      msg = "Debug Actions OFF (disable debug actions) for " + _productShortName + " product are done";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // Enable product scan again.
      using (Db db = App.Current.Sdb.OpenDb())
      {
        // Every category, ProductDetection included, is enabled again for this product before the
        // scan is started.
        IEnumerable<CategoryType> scanCategories = GetScanCategories();
        foreach (var category in scanCategories)
        {
          SdProdScan.EnableProductScans(db: db, category: category, product: this._productShortName);
        }
        
        // enable product detection scan explicitly
        SdProdScan.EnableProductScans(db: db, category: CategoryType.ProductDetection, product: this._productShortName);
      }
      // now start product scan again
      msg = this._productShortName + " product scan is enabled. Going for product scan.";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // Reset again because the OFF batch left the event signalled; OnScanComplete sets it once
      // the scan and save are done.
      _SilentDoneEvent.Reset();
      new BackgroundWorker().Do(delegate() { ScanAndSave(); });
      _SilentDoneEvent.WaitOne();
    }

    private DebugModel ReadDebugConfigurationFromRegistry()
    {
      // Same 64-bit key as ReadSepWppDebugDisableCommand, here read for the path of the XML debug
      // configuration.
      using (RegKey keyRestoreConfigXmlFile = RegKey.Open(
        @"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\SymHelp", SystemView.Wow64_64Key))
      {
        {
          RegValue value;
          if (keyRestoreConfigXmlFile.TryGetValue("DebugConfigFilePath", out value))
          {
            // A missing or empty DebugConfigFilePath value leads to the final null return with no
            // log entry.
            if (String.IsNullOrEmpty(value.StringValue) == false)
            {
              string msgXmlFile = "Going to read debug configuration from XML file at " + value.StringValue;
              MakeCmdLogEntry(SdCmdLogTbl.EntryType.Informational, msgXmlFile);
              DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational,
                                                     msgXmlFile);
              DebugValueCollection debugSettings = DebugValueCollection.LoadFromXml(value.StringValue);
              if (debugSettings != null)
              {
                // Only the first value in the loaded XML is used; its Name selects the product
                // plugin and is stored for the rest of the run.
                _productShortName = debugSettings.Values[0].Name;
                IProductPlugin plugin = PelnoFenucts.Current.Plugins[this._productShortName];
                // A plugin that is missing or has no debug logging also ends in null, which makes
                // RunSepWppDebug stop after its first log messages.
                if (plugin != null && plugin.HasDebugLogging)
                {
                  // The dictionary holds just this one product, so Load applies the XML values
                  // onto the plugin's current settings; the result is cloned before return.
                  Dictionary<string, DebugModel> dictionary = new Dictionary<string, DebugModel>();
                  dictionary[this._productShortName] = plugin.CurrentDebugSettings;
                  return debugSettings.Load(dictionary)[this._productShortName].Clone();
                }
              }
            }
          }
        }
      }
      return null;
    }

    private void ScanAndSave()
    {
      // Scan runs on the worker; when it finishes, OnScanComplete saves the report and releases
      // the thread waiting in RunSepWppDebug. No progress handler is passed.
      ScriptBackgroundWorker.Do<bool>
        (Scan,
          // action to do when done
          delegate
          {
            OnScanComplete();
          },
          // progress
          null
        );
    }

    private void PerformDebugActions(ICollection<IDebugActionItem> debugActions)
    {
      // The actions are copied into a queue that StartSingleActionThread drains one item per
      // worker run.
      var action_queue = new Queue<IDebugActionItem>(debugActions);
      if (action_queue.Count > 0)
      {
        // With an empty collection no worker starts and the event is never set by this path; the
        // lists built in RunSepWppDebug always hold at least the system action.
        StartSingleActionThread(action_queue);
      }
    }

    internal IEnumerable<CategoryType> GetScanCategories()
    {
      // A fixed set of seven categories; OnScanComplete widens it with dependency categories
      // before passing it to the plugin.
      var categoryTypes = new[]
      {
        CategoryType.Upload, CategoryType.HelpDb, CategoryType.LuInf, CategoryType.Req, CategoryType.ProductDetection
        , CategoryType.NonProductRelated,
        CategoryType.CodePolicyDetection
      };
      return categoryTypes;
    }

    private void StartSingleActionThread(Queue<IDebugActionItem> action_queue)
    {
      // start a new thread for every action in the queue
      ScriptBackgroundWorker.Do( (bw) =>
                                              {
                                                // Each worker takes at most one action, and the
                                                // completion callback starts the next, so actions
                                                // run strictly one after another in queue order.
                                                if(action_queue.Count > 0)
                                                {
                                                  var action = action_queue.Dequeue();
                                                  PerformDebugAction(action, bw);
                                                }
                                              },
                                        
                                        // On completion
                                        () =>
                                        {
                                          // The queue is only touched from one worker or its
                                          // completion at a time, because the next worker starts
                                          // only after the previous one completes.
                                          if (action_queue.Count > 0)
                                          {
                                            StartSingleActionThread(action_queue);
                                          }
                                          else
                                          {
                                            // The event is signalled only once the queue is empty,
                                            // which is what lets RunSepWppDebug's WaitOne return.
                                            if (_SilentDoneEvent != null)
                                            {
                                              _SilentDoneEvent.Set();
                                            }
                                          }
                                        });
    } // end of StartSingleActionThread()

    //-------------------------------------------------------------------------
    private void OnScanComplete()
    {
      // The scan-completed event log entry is written before the report is saved.
      EventLog.Write(EventId.ScanCompleted);
      var msg = _productShortName + " product scan is completed.";
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // perform product specific actions 
      Set<CategoryType> scanCategories = new Set<CategoryType>(GetScanCategories());
      // Dependency categories are added to the fixed list before the plugin is told which
      // categories were scanned.
      SdProdScan.AddDependencyCategoriesToSet(scanCategories);
      PelnoFenucts.Current.Plugins[this._productShortName].OnScanCompleted(scanCategories);

      // Save catches and reports its own exceptions, so the event below is still set when saving
      // fails.
      Save();

      // Scanning completed, try to set event
      {
        // Set last, so RunSepWppDebug returns only after the plugin callback and the save have
        // finished.
        _SilentDoneEvent.Set();
      }
    }

    private CustomerInfo GetCustomerInfo()
    {
      // Any failure, from opening the database or from the lookup, returns null, and Save then
      // goes ahead with no customer info.
      try
      {
        using (var db = App.Current.Sdb.OpenDb())
        {
          return CustomerInfo.Lookup(db);
        }
      }
      // Ignoring the exception as we would proceed with saving the file without customerinfo
      catch
      {
        
      }
      return null;
    }
    private void Save()
    {
      // The report goes to SymHelp.DefaultSaveFolder under the name the app supplies; the source
      // is the scan database's file in the temp folder.
      string saveFilename      = App.Current.GetSaveFilename();                       
      var saveFilepath      = Path.Combine(SymHelp.DefaultSaveFolder, saveFilename);
      string python = App.Current.Sdb.FileNameInTemp;
      
      var msg = System.String.Format("Going to save {0} product scan report at {1}.",
          this._productShortName, saveFilepath);
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // The same message also goes to the event log, so the save location is recorded there as
      // well.
      EventLog.Write(msg);
      
      try
      {
        // A save failure is reported but not rethrown, so OnScanComplete continues and signals the
        // waiting thread.
        AppUi.Current.Save(
          srcfileInTemp: python
          , saveFilepath: saveFilepath
          , cInfo: GetCustomerInfo()
          );
      }
      catch (Exception exc)
      {
        exc.ReportTo(ReportException.To.Alvovio);
      }
    }

    protected virtual bool Scan(ScriptBackgroundWorker bw)
    {
      // Runs the script engine on the given worker and always returns true; being virtual, a
      // subclass can replace the scan.
      ScriptEngine.Current.Run(bw);
      return true;
    }

    private bool PerformDebugAction(IDebugActionItem action, ScriptBackgroundWorker bw)
    {
      // An action already Complete is skipped unless its run status is Running or Skip; skipped
      // actions count as success with no log entries.
      if (action.Status == SdRptTbl.StatusType.Complete &&
          action.RunStatus != SdCmdTbl.Status.Running &&
          action.RunStatus != SdCmdTbl.Status.Skip)
      {
        return true;
      }
      // The status text is translated, formatted with the product name, and the formatted result
      // is translated again.
      var msg = "Going to perform Debug Action " + action.StatusText.Translate().Format(_productShortName).Translate();
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Informational, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // An empty callback is passed, so nothing else happens when the action reports back; the
      // status is read after Run returns.
      action.Run(delegate
                 {
                 }, bw);

      msg = "Debug Action " + action.StatusText.Translate().Format(_productShortName).Translate() + " is completed with status " + action.Status;
      MakeCmdLogEntry(SdCmdLogTbl.EntryType.Success, msg);
      DebugLogConfirmationMsgs.Current.Write(DebugLogConfirmationMsgs.EntryType.Informational, msg);

      // Complete and NotAvailable count as success; any other status returns false only for
      // actions flagged StopOnFailure, and true otherwise.
      switch (action.Status)
      {
          case SdRptTbl.StatusType.Complete:
          case SdRptTbl.StatusType.NotAvailable:
              break;
          default:
              if (action.StopOnFailure)
              {
                  return false;
              }
              break;
      }
     
      return true;
    } // end of PerformDebugAction
  } // end of class StartupDebug
} // end of namespace Alvovio.Diag.Ui
