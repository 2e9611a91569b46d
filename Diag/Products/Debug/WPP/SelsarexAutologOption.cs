/*
 * Lets a diagnostics UI choose how product debug logging is switched on, and carries out that
 * choice. A three-way combo box model maps Disabled, WppOnly and Full onto registry writes.
 * SelsarexAutologOptionModel writes one DWORD. WindowsAutologOptionModel also reads, defaults,
 * disables and commits a set of hidden ETW autologger session values in step with its Start value.
 * WppOnly leaves the registry disabled and instead returns debug actions that share one static
 * logger wrapper to start and stop an in-session logger. AutologProvider flattens its registry
 * controls into a dictionary under a per-provider key prefix and loads them back with the same
 * keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Alvovio.Diag.Finder.FindUtil;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Alvovio.Diag.Os;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Diag.Tables;
using System.Diagnostics;
using TraceLevel = Alvovio.Diag.Framework.WinApi.EventTracing.TraceLevel;

namespace Alvovio.Diag.Products.Debug.WPP
{
    /// <summary>
    /// Base for the enable and disable actions: no name, no status text, no confirmation, and a
    /// Warm reboot type passed to DebugActionItem.
    /// </summary>
    public class SelsarexDebugAutoLoggingActionBase : DebugActionItem
    {
        /// <summary>
        /// Static, so every action instance of every subclass drives the same model object, created
        /// on first read of AutoLoggingModel.
        /// </summary>
        private static WindowsAutoLoggingModel loggingModel;
 
        public SelsarexDebugAutoLoggingActionBase()
            : base(DebugActionRebootType.Warm)
        {
        }

        public override string Name
        {
            get
            {
                return String.Empty;
            }
        }

        protected static WindowsAutoLoggingModel AutoLoggingModel
        {
            get
            {
                if (loggingModel == null) { loggingModel = new WindowsAutoLoggingModel(); }
                return loggingModel;
            }
        }

        /// <summary>
        /// Returns Unknown without doing anything; the subclasses below replace this with the real
        /// start or stop call.
        /// </summary>
        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            return SdCmdTbl.Status.Unknown;
        }

        public override string StatusText
        {
            get
            {
                return String.Empty;
            }
        }

        public override bool ConfirmationRequired
        {
            get
            {
                return false;
            }
        }
    }

    public class SelsarexDebugEnableAutoLoggingAction : SelsarexDebugAutoLoggingActionBase
    {
        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            // Any exception from the model becomes Status.Error and is not rethrown, so a failure
            // is only visible through the returned status and the StatusText that follows from it.
            try
            {
                AutoLoggingModel.StartAutoLogging();
                return SdCmdTbl.Status.Completed;
            }
            catch
            {
                return SdCmdTbl.Status.Error;
            }
        }

        public override string StatusText
        {
            get
            {
                // Unknown and Running both show the in-progress key, Completed shows the success
                // key, and every other status, Error included, falls to the failure key.
                switch (RunStatus)
                {
                    case SdCmdTbl.Status.Unknown:
                    case SdCmdTbl.Status.Running: return "AutoLogging_EnableMessage_LT";
                    case SdCmdTbl.Status.Completed: return "AutoLogging_EnableSuccess_LT";
                    default: return "AutoLogging_EnableFailed_LT";
                }
            }
        }
    }

    public class SelsarexDebugDisableAutoLoggingAction : SelsarexDebugAutoLoggingActionBase
    {
        /// <summary>
        /// Same pattern as the enable action: a thrown exception is turned into Error and not
        /// propagated.
        /// </summary>
        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            try
            {
                AutoLoggingModel.StopAutoLogging();
                return SdCmdTbl.Status.Completed;
            }
            catch
            {
                return SdCmdTbl.Status.Error;
            }
        }

        public override string StatusText
        {
            get
            {
                // Status keys mirror the enable action, mapped the same way.
                switch (RunStatus)
                {
                    case SdCmdTbl.Status.Unknown:
                    case SdCmdTbl.Status.Running: return "AutoLogging_DisableMessage_LT";
                    case SdCmdTbl.Status.Completed: return "AutoLogging_DisableSuccess_LT";
                    default: return "AutoLogging_DisableFailed_LT";
                }
            }
        }
    }

    /// <summary>
    /// Combo box with three choices. Off and Full are stored in a registry value. WppOnly lives
    /// only in this object and starts an in-session WPP logger with the registry value disabled.
    /// </summary>
    public abstract class AutologOptionModel : RegValueComboBox
    {
        /// <summary>
        /// The numeric values double as combo box indexes, because SelectedIndex casts directly
        /// between int and this enum.
        /// </summary>
        public enum AutoLogType { Disabled = 0, WppOnly = 1, Full = 2 };
        /// <summary>
        /// Order must match AutoLogType: index 0 is Disabled, 1 is WppOnly and 2 is Full.
        /// </summary>
        private static List<LtString> _DisplayValues = new List<LtString>()
            {
                "Disabled_LT",
                "WppLoggingOnly_LT",
                "FullAutoLogging_LT"
            };

        public override string DisplayType
        {
            get
            {
                return "ComboBoxNoLabel";
            }
        }

        /// <summary>
        /// Static, so all instances and their clones share one wrapper, and the disable action can
        /// reach the logger that an earlier enable action stored there.
        /// </summary>
        private static Wrapper<WppLogger> _wpp = new Wrapper<WppLogger>();
        /// <summary>
        /// Kept only in memory and copied by the copy constructor; it is never written to the
        /// registry, so a fresh instance after ReadFromSystem cannot show WppOnly.
        /// </summary>
        Boolean _enable_wpp_now;

        protected abstract bool IsEnabledInRegistry { get; }

        public DebugRegValue TotalDriveSpaceValue { get; set; }
        public TraceLevel LogTraceLevel { get; set; }

        public AutoLogType Action
        {
            get
            {
                // The registry takes precedence: with Start or Enabled at 1, Full is reported even
                // if _enable_wpp_now is true; with it at 0 and the flag set, WppOnly is reported.
                if (IsEnabledInRegistry) { return AutoLogType.Full; }
                else if (_enable_wpp_now) { return AutoLogType.WppOnly; }
                else { return AutoLogType.Disabled; }
            }
            set
            {
                switch (value)
                {
                    // The registry side is set to its disabled values first, so
                    // IsEnabledInRegistry reads false and the getter then falls through to
                    // WppOnly.
                    case AutoLogType.WppOnly:
                        SetDisabledValue();
                        _enable_wpp_now = true;
                        break;
                    case AutoLogType.Full:
                        // The flag is cleared before the registry values change, so an abandoned
                        // WppOnly choice does not reappear later. Value = 1 is assigned after the
                        // defaults because a DefaultDebugEnabledValue of NoChange on the main
                        // value would otherwise leave it as it was.
                        _enable_wpp_now = false;
                        SetDefaultEnabledValue();
                        Value = 1;
                        break;
                    // Disabled, and any out-of-range index such as 3, clear the flag and write the
                    // disabled values.
                    default:
                        _enable_wpp_now = false;
                        SetDisabledValue();
                        break;
                }
                // Both notifications are raised because SelectedIndex is computed from Action, so
                // a bound combo box re-reads its selection.
                OnPropertyChanged("Action");
                OnPropertyChanged("SelectedIndex");
            }
        }

        protected AutologOptionModel(String keyname, String valuename, RegValueKind valuekind, SystemView systemview, Object initialdisabledvalue)
            : base("", keyname, valuename, valuekind, systemview, initialdisabledvalue, _DisplayValues)
        {
            ToolTip = "EpClientDebugAutologTip_LT";
        }

        /// <summary>
        /// Example: selecting index 2 casts to Full, which runs the Full branch of the setter;
        /// reading it back casts Action to an int.
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                return (int)Action;
            }
            set
            {
                Action = (AutoLogType)value;
            }
        }

        /// <summary>
        /// Copies the in-memory WppOnly flag, which the base copy constructor cannot know about.
        /// </summary>
        protected AutologOptionModel(AutologOptionModel that) : base(that)
        {
            _enable_wpp_now = that._enable_wpp_now;
        }

        public override void Commit()
        {
            // WppOnly writes the disabled registry value set by the Action setter, and its
            // effect comes from the debug actions.
            switch (Action)
            {
                case AutoLogType.Disabled:
                    base.Commit();
                    break;
                case AutoLogType.WppOnly:
                    base.Commit();
                    break;
                case AutoLogType.Full:
                    base.Commit();
                    break;
            }
        }

        public override ICollection<IDebugActionItem> DebugActionsOn
        {
            get
            {
                // Returns null, not an empty list, for Disabled and Full, so callers must handle
                // null. Each read builds a new action bound to the shared wrapper and to
                // CreateWppLogger as the logger factory.
                if (Action == AutoLogType.WppOnly)
                {
                    return new List<IDebugActionItem> { new DebugEnableWppAction(
                        _wpp, CreateWppLogger, NIS.CurrentProductSettings.Prod_LongName) };
                }
                else { return null; }
            }
        }

        public override ICollection<IDebugActionItem> DebugActionsOff
        {
            get
            {
                // Also null unless the option is WppOnly, so a disable action is offered only for
                // the mode that has a running logger.
                if (Action == AutoLogType.WppOnly)
                {
                    return new List<IDebugActionItem> { new DebugDisableWppAction(
                        _wpp, NIS.CurrentProductSettings.Prod_LongName) };
                }
                else { return null; }
            }
        }

        /// <summary>
        /// Called through the enable action. TotalDriveSpaceValue must be assigned beforehand. The
        /// Math.Min clamp keeps the cast in range: a DWORD of 4294967295 becomes 2147483647 instead
        /// of a negative size.
        /// </summary>
        WppLogger CreateWppLogger()
        {
            return new SelsarexWppLogger(NIS.CurrentProductSettings.Prod_LongName)
            {
                TotalDriveSpaceMB = (int)(Math.Min(TotalDriveSpaceValue.DisplayDwordValue, Int32.MaxValue)),
                LogTraceLevel = LogTraceLevel,
            };
        }

        /// <summary>
        /// Only Full asks for a reboot; WppOnly's logger runs in the current session.
        /// </summary>
        public override Boolean RequiresReboot
        {
            get { return Action == AutoLogType.Full; }
        }

        /// <summary>
        /// A registry value change can change Action, for example from Disabled to Full, so both
        /// derived properties are re-announced after the base handling.
        /// </summary>
        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            OnPropertyChanged("Action");
            OnPropertyChanged("SelectedIndex");
        }
    }

    public class SelsarexAutologOptionModel : AutologOptionModel
    {
        internal const String DebugLoggingKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Selsarex\DebugLogging";
        /// <summary>
        /// Maps to the Enabled DWORD in the 64-bit registry view. The disabled value is 0, and a
        /// missing value is read as 0, so a fresh machine shows Disabled. NoChange as the enabled
        /// default leaves the Full branch's Value = 1 to do the write.
        /// </summary>
        public SelsarexAutologOptionModel() : base(DebugLoggingKey, "Enabled", RegValueKind.REG_DWORD, SystemView.x64, 0)
        {
            this.InterpretIfMissingValue = 0;
            DefaultDebugEnabledValue = DebugOption.NoChange;
        }

        public override DebugOption Clone()
        {
            return new SelsarexAutologOptionModel(this);
        }

        /// <summary>
        /// Any nonzero DWORD, not only 1, counts as Full.
        /// </summary>
        protected override Boolean IsEnabledInRegistry { get { return DisplayDwordValue != 0; } }

        public SelsarexAutologOptionModel(SelsarexAutologOptionModel that) : base(that)
        {
        }
    }



    public class WindowsAutologOptionModel : AutologOptionModel
    {
        /// <summary>
        /// Start lives in the 32-bit registry view with a null disabled value. Every session field
        /// below uses the same key and view, so all of them are read and written together.
        /// </summary>
        public WindowsAutologOptionModel()
            : base
            (
                @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex",
                "Start",
                RegValueKind.REG_DWORD,
                SystemView.x86,
                null
            )
        {
            // A new GUID is generated for each constructed object, so the GUID that gets written
            // is the one in the instance that is committed.
            _Guid = new DebugRegValue("", @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex",
                "Guid", RegValueKind.REG_SZ, SystemView.x86, null)
            {
                InterpretIfMissingValue = string.Empty,
                DefaultDebugEnabledValue = @"{" + Guid.NewGuid().ToString() + @"}",
                Visible = false
            };

            _Status = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "Status", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 0,
                Visible = false
            };

            _BufferSize = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "BufferSize", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 64,
                Visible = false
            };

            _MaximumBuffers = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MaximumBuffers", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 30,
                Visible = false
            };

            _MinimumBuffers = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MinimumBuffers", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 10,
                Visible = false
            };

            _FileName = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "FileName", RegValueKind.REG_SZ, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), @"symdiag_netl") + @"\CBU_" +
                                          CommonMethods.GetCaseNumber() + @"_Selsarex_Boot_TraceSession_" +
                                          CommonMethods.GetProductNameAndVersion() + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                                          + ".etl",
                Visible = false
            };

            _MaxFileSize = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MaxFileSize", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = Alvovio.Help.Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == SymHelpProperties.WppLoggingTraceLevel.Normal ? 1024 : 350,
                Visible = false
            };

            _FlushTimer = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "FlushTimer", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 10,
                Visible = false
            };

            _LogFileMode = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "LogFileMode", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 4,
                Visible = false
            };

            // As in SelsarexAutologOptionModel, a missing Start reads as 0 (Disabled), and the
            // Full branch's Value = 1 sets it.
            this.InterpretIfMissingValue = 0;
            DefaultDebugEnabledValue = DebugOption.NoChange;
        }
        /// <summary>
        /// Fresh session values are built first, then replaced by clones of the source's values, so
        /// each field of the copy comes from the source object.
        /// </summary>
        public WindowsAutologOptionModel(WindowsAutologOptionModel that)
            : base(that)
        {
            _Guid = new DebugRegValue("", @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex",
                "Guid", RegValueKind.REG_SZ, SystemView.x86, null)
            {
                InterpretIfMissingValue = string.Empty,
                DefaultDebugEnabledValue = @"{" + Guid.NewGuid().ToString() + @"}",
                Visible = false
            };

            _Status = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "Status", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 0,
                Visible = false
            };

            _BufferSize = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "BufferSize", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 64,
                Visible = false
            };

            _MaximumBuffers = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MaximumBuffers", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 30,
                Visible = false
            };

            _MinimumBuffers = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MinimumBuffers", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 10,
                Visible = false
            };

            _FileName = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "FileName", RegValueKind.REG_SZ, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), @"symdiag_netl") + @"\CBU_" +
                                          CommonMethods.GetCaseNumber() + @"_Selsarex_Boot_TraceSession_" +
                                          CommonMethods.GetProductNameAndVersion() + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                                          + ".etl",
                Visible = false
            };

            _MaxFileSize = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "MaxFileSize", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = Alvovio.Help.Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == SymHelpProperties.WppLoggingTraceLevel.Normal ? 1024 : 350,
                Visible = false
            };

            _FlushTimer = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "FlushTimer", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 10,
                Visible = false
            };

            _LogFileMode = new DebugRegValue(string.Empty, @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\WMI\Autologger\symhelp-selsarex"
                , "LogFileMode", RegValueKind.REG_DWORD, SystemView.x86, null)
            {
                InterpretIfMissingValue = 0,
                DefaultDebugEnabledValue = 4,
                Visible = false
            };

            _Guid = that._Guid.Clone() as DebugRegValue;
            _Status = that._Status.Clone() as DebugRegValue;
            _BufferSize = that._BufferSize.Clone() as DebugRegValue;
            _MaximumBuffers = that._MaximumBuffers.Clone() as DebugRegValue;
            _MinimumBuffers = that._MinimumBuffers.Clone() as DebugRegValue;
            _FileName = that._FileName.Clone() as DebugRegValue;
            _MaxFileSize = that._MaxFileSize.Clone() as DebugRegValue;
            _FlushTimer = that._FlushTimer.Clone() as DebugRegValue;
            _LogFileMode = that._LogFileMode.Clone() as DebugRegValue;
        }

        public override DebugOption Clone()
        {
            return new WindowsAutologOptionModel(this);
        }

        protected override Boolean IsEnabledInRegistry { get { return DisplayDwordValue != 0; } }
        internal DebugRegValue _FileName;
        private DebugRegValue _Guid;
        private DebugRegValue _Status;
        private DebugRegValue _BufferSize;
        private DebugRegValue _MaximumBuffers;
        private DebugRegValue _MinimumBuffers;
        private DebugRegValue _MaxFileSize;
        private DebugRegValue _FlushTimer;
        private DebugRegValue _LogFileMode;

        /// <summary>
        /// The base value is read first, then each session value, so IsEnabledInRegistry and the
        /// hidden fields reflect the same moment's registry state.
        /// </summary>
        public override void ReadFromSystem()
        {
            base.ReadFromSystem();
            _Guid.ReadFromSystem();
            _Status.ReadFromSystem();
            _BufferSize.ReadFromSystem();
            _MaximumBuffers.ReadFromSystem();
            _MinimumBuffers.ReadFromSystem();
            _FileName.ReadFromSystem();
            _MaxFileSize.ReadFromSystem();
            _FlushTimer.ReadFromSystem();
            _LogFileMode.ReadFromSystem();
        }

        /// <summary>
        /// Runs from the Full branch of the Action setter, so enabling writes Start together with
        /// the GUID, buffers, file name, size, flush timer and mode defaults.
        /// </summary>
        public override void SetDefaultEnabledValue()
        {
            base.SetDefaultEnabledValue();
            _Guid.SetDefaultEnabledValue();
            _Status.SetDefaultEnabledValue();
            _BufferSize.SetDefaultEnabledValue();
            _MaximumBuffers.SetDefaultEnabledValue();
            _MinimumBuffers.SetDefaultEnabledValue();
            _FileName.SetDefaultEnabledValue();
            _MaxFileSize.SetDefaultEnabledValue();
            _FlushTimer.SetDefaultEnabledValue();
            _LogFileMode.SetDefaultEnabledValue();
        }

        /// <summary>
        /// Runs for Disabled and WppOnly, so the session values move to their disabled state
        /// together with Start.
        /// </summary>
        public override void SetDisabledValue()
        {
            base.SetDisabledValue();
            _Guid.SetDisabledValue();
            _Status.SetDisabledValue();
            _BufferSize.SetDisabledValue();
            _MaximumBuffers.SetDisabledValue();
            _MinimumBuffers.SetDisabledValue();
            _FileName.SetDisabledValue();
            _MaxFileSize.SetDisabledValue();
            _FlushTimer.SetDisabledValue();
            _LogFileMode.SetDisabledValue();
        }

        public override void Commit()
        {
            // Called only from AutologOptionModel.Commit for Disabled or Full. In WppOnly, Start
            // and the session values are written with their disabled values.
            base.Commit();
            _Guid.Commit();
            _Status.Commit();
            _BufferSize.Commit();
            _MaximumBuffers.Commit();
            _MinimumBuffers.Commit();
            _FileName.Commit();
            _MaxFileSize.Commit();
            _FlushTimer.Commit();
            _LogFileMode.Commit();
        }

    }

    /// <summary>
    /// Groups one provider's controls and persists them by name. Subsystem and ProviderGuid
    /// together make the keys unique across providers.
    /// </summary>
    public abstract class AutologProvider : DebugOptionGroup
    {
        public abstract String Subsystem { get; }

        public AutologProvider(AutologProvider that) : base(that) { }

        public AutologProvider(String guid) : base("") 
        {
            ProviderGuid = guid;
        }

        public String ProviderGuid { get; set; }

        public string DbValuePrefix
        {
            get
            {
                // Example: Subsystem "Net" and ProviderGuid "{G}" give "Autolog.Net.{G}". No
                // separator is added before ValueName, so a value "Level" is stored as
                // "Autolog.Net.{G}Level".
                return "Autolog." + Subsystem + '.' + ProviderGuid;
            }
        }

        public void SaveValues(Dictionary<string, object> value_list)
        {
            // Only DebugRegValue controls are stored, and an existing entry with the same key is
            // overwritten through the indexer rather than raising a duplicate-key error.
            Controls.ForEach(
                c =>
                {
                    if (c is DebugRegValue)
                    {
                        value_list[DbValuePrefix + (c as DebugRegValue).ValueName] = c.Value;
                    }
                }
           );
        }

        public void LoadValues(Dictionary<string, object> value_list)
        {
            // Uses the same key scheme as SaveValues, so a dictionary filled by SaveValues
            // restores each control to the value it held.
            Controls.ForEach(
                c =>
                {
                    if (c is DebugRegValue)
                    {
                        c.LoadValue(value_list, DbValuePrefix + (c as DebugRegValue).ValueName);
                    }
                }
           );
        }
    }


}
