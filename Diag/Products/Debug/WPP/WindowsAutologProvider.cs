/*
 * Models one tracing provider's entry under an autologger session in the registry as three hidden
 * registry-backed options for Enabled, EnableLevel and EnableFlags. EnableTracing sets all three,
 * choosing Verbose or Information from the stored debug logging level, and GetTraceLevel reads the
 * level back. The accessor properties find each option by its position in Controls, so they rely
 * on the order the constructor builds.
 */
using Microsoft.Win32;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Alvovio.Diag.Products.Debug.WPP.ProvidersMF;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.Security;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Products.Debug.WPP
{
    internal class WindowsAutologProvider : AutologProvider
    {
        const string BaseKey = @"HKLM\SYSTEM\CurrentControlSet\Control\WMI\Autologger\";
        string ControlName;

        public override string Subsystem => "Win";

        /// <summary>
        /// Copies the base state and then ControlName, so Clone keeps the same name.
        /// </summary>
        public WindowsAutologProvider(WindowsAutologProvider that) : base((AutologProvider)that)
        {
            this.ControlName = that.ControlName;
        }
        public WindowsAutologProvider(string sessionName, string providerGuid)
            : base(providerGuid)
        {
            ControlName = "Selsarex-" + providerGuid;

            // The GUID is wrapped in braces here; for example, session "S" and GUID "G" give the
            // key ending in Autologger\S\{G}.
            string keyPath = BaseKey + sessionName + @"\{" + providerGuid + "}";

            this.Visible = false;
            // Each value reads as 0 when missing from the registry.
            this.Controls = new List<DebugOption>
            {
                new Alvovio.Diag.Framework.DebugRegValue(string.Empty, keyPath, "Enabled", Alvovio.Diag.Framework.Win.RegValueKind.DWord, Alvovio.Diag.Framework.SystemView.AltView, null) { DefaultDebugEnabledValue=NoChange, InterpretIfMissingValue=0, Visible=false},
                new Alvovio.Diag.Framework.DebugRegValue(string.Empty, keyPath, "EnableLevel", Alvovio.Diag.Framework.Win.RegValueKind.DWord, Alvovio.Diag.Framework.SystemView.AltView, null) { DefaultDebugEnabledValue=NoChange, InterpretIfMissingValue=0, Visible=false },
                new Alvovio.Diag.Framework.DebugRegValue(string.Empty, keyPath, "EnableFlags", Alvovio.Diag.Framework.Win.RegValueKind.DWord, Alvovio.Diag.Framework.SystemView.AltView, null){  DefaultDebugEnabledValue=NoChange, InterpretIfMissingValue=0, Visible=false }
            };
        }

        /// <summary>
        /// Index 0 matches the Enabled entry above; the as cast yields null if that slot ever holds
        /// another option type.
        /// </summary>
        Alvovio.Diag.Framework.DebugRegValue EnableValue
        {
            get
            {
                return this.Controls[0] as Alvovio.Diag.Framework.DebugRegValue;
            }
        }
        Alvovio.Diag.Framework.DebugRegValue EnableLevelValue
        {
            get
            {
                return this.Controls[1] as Alvovio.Diag.Framework.DebugRegValue;
            }
        }
        Alvovio.Diag.Framework.DebugRegValue EnableFlagsValue
        {
            get
            {
                return this.Controls[2] as Alvovio.Diag.Framework.DebugRegValue;
            }
        }

        /// <summary>
        /// All three values are set together, so the provider gets a flag, a level and a flags mask
        /// in one call.
        /// </summary>
        public void EnableTracing()
        {
            EnableValue.Value = 1;
            
            // Only a stored Verbose setting maps to Verbose; any other setting falls back to
            // Information.
            if (Alvovio.Help.Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == Globals.SymHelpProperties.WppLoggingTraceLevel.Verbose)
            {
                EnableLevelValue.Value = (int)TraceLevel.Verbose;
            }
            else
            {
               EnableLevelValue.Value = (int)TraceLevel.Information;
            }

            EnableFlagsValue.Value = 1;
        }

        public TraceLevel GetTraceLevel()
        {
            // Converts whatever EnableLevel holds first to uint and then to the trace level enum.
            return (TraceLevel)(uint)EnableLevelValue.Value; // This may cause an exception if no one else uses the registry value properly
        }

        public Guid GetProviderGuid()
        {
            return new Guid(ProviderGuid);
        }

        public override DebugOption Clone()
        {
            return new WindowsAutologProvider(this);
        }
    }
}
