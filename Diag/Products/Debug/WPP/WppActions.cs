/*
 * Turns a product's WPP tracing on and off as two debug actions that share one Wrapper<WppLogger>.
 * The enable action fills the wrapper from its factory only when it is empty, then starts that
 * logger. The disable action stops the logger in the wrapper and empties it, so a later enable
 * builds a new one. SelsarexWppLogger supplies the session, folder, file prefix and providers for
 * a Selsarex product.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products.Debug.WPP
{
    /// <summary>
    /// Starts an in-session WPP logger made by the given factory; the shared wrapper keeps it so
    /// that DebugDisableWppAction stops the same logger.
    /// </summary>
    public class DebugEnableWppAction : DebugActionItem
    {
        readonly Wrapper<WppLogger> _Wpp;
        readonly Func<WppLogger> _Create;
        readonly string _Product;

        public DebugEnableWppAction(Wrapper<WppLogger> wpp, Func<WppLogger> create, string product)
            : base(DebugActionRebootType.No)
        {
            _Wpp = wpp;
            _Create = create;
            _Product = product;
        }

        public override string Name { get { return _Product; } }

        public override string StatusText
        {
            get
            {
                // Returns text ids: the in-progress message for Unknown and Running, the success
                // message for Completed and the failure message for any other status.
                switch (RunStatus)
                {
                    case SdCmdTbl.Status.Unknown:
                    case SdCmdTbl.Status.Running: return "WppLogging_EnableMessage_LT";
                    case SdCmdTbl.Status.Completed: return "WppLogging_EnableSuccess_LT";
                    default: return "WppLogging_EnableFailed_LT";
                }
            }
        }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            try
            {
                // An existing logger is reused, so enabling twice calls Enable again on the same
                // instance without calling the factory.
                if (_Wpp.Item == null)
                    _Wpp.Item = _Create();
                _Wpp.Item.Enable();
                return SdCmdTbl.Status.Completed;
            }
            catch
            {
                // Any exception from the factory or from Enable is reported as Error. A logger
                // created before Enable failed stays in the wrapper.
                return SdCmdTbl.Status.Error;
            }
        }
    }

    /// <summary>
    /// Stops the WPP logger that DebugEnableWppAction started, if any.
    /// </summary>
    public class DebugDisableWppAction : DebugActionItem
    {
        readonly Wrapper<WppLogger> _Wpp;
        readonly string _Product;

        public DebugDisableWppAction(Wrapper<WppLogger> wpp, string product)
            : base(DebugActionRebootType.No)
        {
            _Wpp = wpp;
            _Product = product;
        }

        public override string Name { get { return _Product; } }

        public override string StatusText
        {
            get
            {
                switch (RunStatus)
                {
                    case SdCmdTbl.Status.Unknown:
                    case SdCmdTbl.Status.Running: return "WppLogging_DisableMessage_LT";
                    case SdCmdTbl.Status.Completed: return "WppLogging_DisableSuccess_LT";
                    default: return "WppLogging_DisableFailed_LT";
                }
            }
        }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            try
            {
                // With no logger in the wrapper there is nothing to stop, and the action still
                // completes.
                if (_Wpp.Item != null)
                {
                    _Wpp.Item.Disable();
                    // The wrapper is cleared only after Disable returns, so when stopping throws,
                    // the logger stays for another attempt.
                    _Wpp.Item = null;
                }
                return SdCmdTbl.Status.Completed;
            }
            catch
            {
                return SdCmdTbl.Status.Error;
            }
        }
    }

    /// <summary>
    /// WPP logger of a Selsarex product: session "symhelp-selsarex-wpp", the Selsarex providers,
    /// files in the debug folder under the temp directory, named after the product.
    /// </summary>
    public class SelsarexWppLogger : WppLogger
    {
        readonly string _Product;

        public SelsarexWppLogger(string product)
        {
            _Product = product;
            // Trace files are prefixed with the product name: "NIS" gives "Selsarex_NIS_".
            base_filename = "Selsarex_" + product + "_";
        }

        public override string ProductShortName { get { return _Product; } }
        public override string SessionId { get { return "symhelp-selsarex-wpp"; } }

        public override string OutputDirectory
        {
            get
            {
                // Uses TEMP when it is set, otherwise the system temp path. The folder is created
                // on each read, which does nothing when it already exists.
                string directory = Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath(), "symdiag_netl");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public override List<Provider> ProviderList
        {
            // Fetched from ProviderFactory on each read, so ProviderGuids sees the provider list
            // as it is at the time of asking.
            get { return ProviderFactory.GetProviders<NIS>(); }
        }
    }
}
