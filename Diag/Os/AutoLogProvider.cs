using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;

using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// A Class which defines an Autologger Provider  ProviderGuid will indicate the Provider this
    /// class is describing, the container is a SessionName which associates its value with a
    /// WMI Autologger session.
    /// </summary>
    public class AutoLogProvider : DebugOptionGroup
    {
        /// <summary>
        /// Each Autologger session has a key below this path, with one subkey per provider GUID.
        /// </summary>
        const string BaseKey = @"HKLM\SYSTEM\CurrentControlSet\Control\WMI\Autologger\";
        int TraceLevel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sessionName"> The name of the Autologger container</param>
        /// <param name="providerGuid"> The guid of the autologger ETW provider we wish to set</param>
        /// <param name="traceLevel"> The level of trace we wish to enable for this provider.  INFORMATION,ERROR</param>
        /// <param name="enable"> Enable the provider in the autologger WMI container .</param>
        public AutoLogProvider(string sessionName, string providerGuid, int traceLevel, bool enable = false)
            : base("")
        {
            ProviderGuid = providerGuid;
            TraceLevel = traceLevel;

            // For example, session "S" and GUID "G" give ...\Autologger\S\{G}. Braces are added
            // here, so providerGuid should come without them.
            string regValuePath = BaseKey + sessionName + @"\{" + providerGuid + "}";
            
            Visible = false;

            // List of DebugRegValues to associate with this provider Enable,EnableLevel,EnableFlags
            Controls = new List<DebugOption>
                {
                    new DebugRegValue(string.Empty, regValuePath, "Enabled",
                                      RegValueKind.DWord, SystemView.Native, null)
                        {
                            // Enabled and EnableFlags default to NoChange and only EnableLevel
                            // defaults to traceLevel. A missing value reads as 0 for all three.
                            DefaultDebugEnabledValue = NoChange,
                            InterpretIfMissingValue = 0,
                            Visible = false
                        },
                    new DebugRegValue(string.Empty, regValuePath, "EnableLevel",
                                      RegValueKind.DWord, SystemView.Native, null)
                        {
                            DefaultDebugEnabledValue = traceLevel,
                            InterpretIfMissingValue = 0,
                            Visible = false
                        },
                    new DebugRegValue(string.Empty, regValuePath, "EnableFlags",
                                      RegValueKind.DWord, SystemView.Native, null)
                        {
                            DefaultDebugEnabledValue = NoChange,
                            InterpretIfMissingValue = 0,
                            Visible = false
                        }
                };
            // Enable the Options if Enable === true
            if (enable)
                EnableTracing(traceLevel);
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="that"> The AutoLogProvider Object being copied</param>
        public AutoLogProvider(AutoLogProvider that)
            : base(that)
        {
            ProviderGuid = that.ProviderGuid;
        }

        public String ProviderGuid { get; set; }

        public string DbValuePrefix
        {
            // There is no separator before the value name: GUID "G" and value "EnableLevel" give
            // the key "Autolog.GEnableLevel".
            get {return "Autolog."+ProviderGuid;}
        }

        /// <summary>
        /// Saves the current values of the controls in the object to a database value_list
        /// </summary>
        /// <param name="value_list"> dictionary of key values where we wish to save to</param>
        public void SaveValues(Dictionary<string, object> value_list)
        {
            // Only DebugRegValue controls are saved, and existing keys are overwritten.
            Controls.ForEach(c => {if (c is DebugRegValue)
                                        value_list[DbValuePrefix + (c as DebugRegValue).ValueName] = c.Value;}
                            );
        }

        /// <summary>
        /// Loads values from the backend DB into the DebugOption controls
        /// </summary>
        /// <param name="value_list"> value_list the source of the key values to load</param>
        public void LoadValues(Dictionary<string, object> value_list)
        {
            // These keys must match those written by SaveValues for values to round-trip.
            Controls.ForEach(c => { if (c is DebugRegValue)
                                        c.LoadValue(value_list, DbValuePrefix + (c as DebugRegValue).ValueName);
            });
        }

        // Accessors to quickly access the values we want to set.
        private DebugRegValue EnableValue
        {
            // These indexes rely on the constructor's order of Enabled, EnableLevel, EnableFlags.
            get { return Controls[0] as DebugRegValue; }
        }
        private DebugRegValue EnableLevelValue
        {
            get { return Controls[1] as DebugRegValue; }
        }
        private DebugRegValue EnableFlagsValue
        {
            get { return Controls[2] as DebugRegValue; }
        }


        /// <summary>
        /// Enable Tracing for this AutoLogger Provider
        /// </summary>
        /// <param name="traceLevel"> Level of Tracing </param>
        public void EnableTracing(int traceLevel)
        {
            // A flags value of uint.MaxValue sets all 32 bits.
            EnableValue.Value = 1;
            EnableLevelValue.Value = traceLevel;
            EnableFlagsValue.Value = uint.MaxValue;
        }

        /// <summary>
        /// Disable Tracing for this AutoLogger Provider
        /// </summary>
        public void DisableTracing()
        {
            // Every control must be a DebugRegValue. Any other type makes the cast null and
            // throws.
            foreach (var control in Controls)
            {
                (control as DebugRegValue).Value = null; //Sets the Value just blanks it it.notexist
            }
        }

        /// <summary>
        /// Clones an instance of this object.
        /// </summary>
        public override DebugOption Clone()
        {
            return new AutoLogProvider(this);
        }

    }
}
