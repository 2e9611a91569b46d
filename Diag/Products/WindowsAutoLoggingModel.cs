using System.Collections.Generic;
using Alvovio.Diag.Products.Debug.WPP;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// The Windows boot-time autologger session "symhelp-selsarex": its Start value and the
    /// session values, turned on and off together.
    /// </summary>
    public class WindowsAutoLoggingModel : DebugModel
    {
        /// <summary>
        /// Ignore: the autologger does not start, so there is no session to stop or setting to undo.
        /// </summary>
        public enum ActionType { Ignore, Start }

        /// <summary>
        /// What the autologger's Start value does at boot.
        /// </summary>
        public class EnabledValue
        {
            readonly AutologOptionModel _Option;
            internal EnabledValue(AutologOptionModel option) { _Option = option; }
            public ActionType Action
            {
                get { return _Option.Action == AutologOptionModel.AutoLogType.Full ? ActionType.Start : ActionType.Ignore; }
            }
        }

        readonly WindowsAutologOptionModel _Session;
        readonly SelsarexDebugSubmodel _Submodel;

        public WindowsAutoLoggingModel() : this(new WindowsAutologOptionModel()) { }

        WindowsAutoLoggingModel(WindowsAutologOptionModel session)
        {
            _Session = session;
            _Submodel = new SelsarexDebugSubmodel(_Session);
            RegValue_Enabled = new EnabledValue(_Session);
        }

        public EnabledValue RegValue_Enabled { get; private set; }

        protected override IEnumerable<DebugSubmodel> Submodels { get { return new DebugSubmodel[] { _Submodel }; } }

        public override DebugModel Clone() { return new WindowsAutoLoggingModel((WindowsAutologOptionModel)_Session.Clone()); }

        public override bool Equals(DebugModel that)
        {
            var other = that as WindowsAutoLoggingModel;
            return other != null && Equals(_Session.Value, other._Session.Value);
        }

        /// <summary>
        /// Writes the session values and Start, so the autologger runs from the next boot.
        /// </summary>
        public void StartAutoLogging()
        {
            _Session.SetDefaultEnabledValue();
            _Session.Action = AutologOptionModel.AutoLogType.Full;
            Commit();
        }

        public void StopAutoLogging()
        {
            DisableDebug();
            Commit(true);
        }
    }
}
