/*
 * Wraps two Windows automation objects, reached through dynamic calls, in small typed classes so
 * that callers can use them like compiled interop types. WshShellClass makes shortcut wrappers
 * whose properties pass straight through to the shell's shortcut object. AutomaticUpdatesClass
 * gives the service state and a settings wrapper that converts between the COM objects' numbers
 * and the enums declared here. Values set on either wrapper are only forwarded; Save must be
 * called for them to be written.
 */
using System;

// The Windows automation objects the agent tools use (shortcuts through WScript.Shell, automatic
// updates through Microsoft.Update.AutoUpdate), reached late-bound by ProgID: where Windows does
// not register them, creating them throws and the callers handle that as they already do.

namespace IWshRuntimeLibrary
{
    internal interface IWshShortcut
    {
        string TargetPath { get; set; }
        string IconLocation { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    internal class WshShellClass
    {
        /// <summary>
        /// The object is made in a field initializer, so a missing ProgID makes the WshShellClass
        /// constructor throw, because throwOnError is true.
        /// </summary>
        private readonly dynamic _shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));

        public object CreateShortcut(string pathLink)
        {
            // Typed as object, so callers cast the result to IWshShortcut. The shortcut at
            // pathLink is not written until Save is called.
            return new Shortcut(_shell.CreateShortcut(pathLink));
        }

        private class Shortcut : IWshShortcut
        {
            private readonly dynamic _link;

            public Shortcut(dynamic link)
            {
                _link = link;
            }

            public string TargetPath { get { return _link.TargetPath; } set { _link.TargetPath = value; } }
            public string IconLocation { get { return _link.IconLocation; } set { _link.IconLocation = value; } }
            public string WorkingDirectory { get { return _link.WorkingDirectory; } set { _link.WorkingDirectory = value; } }
            public void Save() { _link.Save(); }
        }
    }
}

namespace WUApiLib
{
    internal enum AutomaticUpdatesNotificationLevel
    {
        aunlNotConfigured = 0,
        aunlDisabled = 1,
        aunlNotifyBeforeDownload = 2,
        aunlNotifyBeforeInstallation = 3,
        aunlScheduledInstallation = 4
    }

    internal enum AutomaticUpdatesScheduledInstallationDay
    {
        ausidEveryDay = 0
    }

    internal interface IAutomaticUpdates
    {
        bool ServiceEnabled { get; }
        AutomaticUpdatesSettings Settings { get; }
        void EnableService();
    }

    internal class AutomaticUpdatesSettings
    {
        private readonly dynamic _settings;

        internal AutomaticUpdatesSettings(dynamic settings)
        {
            _settings = settings;
        }

        public AutomaticUpdatesNotificationLevel NotificationLevel
        {
            // The dynamic value is converted to int at run time before the enum cast. A number
            // with no named member still comes back as an unnamed enum value and is not rejected.
            get { return (AutomaticUpdatesNotificationLevel)(int)_settings.NotificationLevel; }
            set { _settings.NotificationLevel = (int)value; }
        }

        public AutomaticUpdatesScheduledInstallationDay ScheduledInstallationDay
        {
            get { return (AutomaticUpdatesScheduledInstallationDay)(int)_settings.ScheduledInstallationDay; }
            // The enum names only 0, but any other day number still passes through unchanged as
            // its int value.
            set { _settings.ScheduledInstallationDay = (int)value; }
        }

        public int ScheduledInstallationTime
        {
            get { return (int)_settings.ScheduledInstallationTime; }
            set { _settings.ScheduledInstallationTime = value; }
        }

        public void Save()
        {
            _settings.Save();
        }
    }

    internal class AutomaticUpdatesClass : IAutomaticUpdates
    {
        private readonly dynamic _updates = Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.AutoUpdate", true));
        /// <summary>
        /// Stays null until Settings is first read.
        /// </summary>
        private AutomaticUpdatesSettings _settings;

        public bool ServiceEnabled
        {
            get { return (bool)_updates.ServiceEnabled; }
        }

        /// <summary>
        /// One settings object per instance, so values set one by one are saved together.
        /// </summary>
        public AutomaticUpdatesSettings Settings
        {
            get { return _settings ?? (_settings = new AutomaticUpdatesSettings(_updates.Settings)); }
        }

        public void EnableService()
        {
            _updates.EnableService();
        }
    }
}
