using System;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Wraps the WUApi.dll APIs for enabling Windows Automatic Updates.</summary>
            internal static class WindowsAutoUpdates
            {
                #region Public methods

                /// <summary>Checks to see whether Windows Automatic Updates is enabled.</summary>
                /// <param name="isEnabled">Gets a value indicating whether or not Windows Automatic Updates is enabled.</param>
                /// <returns>True if the WUApi.dll API was successful; otherwise false.</returns>
                public static bool AreAutomaticUpdatesEnabled(ref bool isEnabled)
                {
                    // The return value reports whether the API call succeeded. The enabled state
                    // is passed back through isEnabled, which is left unchanged if an exception is
                    // thrown.
                    bool success = true;
                    try
                    {
                        WUApiLib.IAutomaticUpdates autoUpdate = new WUApiLib.AutomaticUpdatesClass();
                        // Updates count as enabled only if the service is enabled and the
                        // notification level is neither disabled nor 0, which means not
                        // configured.
                        isEnabled = autoUpdate.ServiceEnabled;

                        if (isEnabled)
                        {
                            isEnabled = (autoUpdate.Settings.NotificationLevel != WUApiLib.AutomaticUpdatesNotificationLevel.aunlDisabled) &&
                                        ((uint)autoUpdate.Settings.NotificationLevel != 0);
                        }
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        success = false;
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }

                    return success;
                }

                /// <summary>Enables Windows Automatic Updates using the option to automatically install updates.</summary>
                /// <returns>True if the WUApi.dll API was successful; otherwise false.</returns>
                public static bool EnableAutomaticUpdates()
                {
                    bool success = true;
                    try
                    {
                        // Enumerations for autoUpdate settings can be found at:
                        // http://msdn.microsoft.com/en-us/library/aa387548%28v=VS.85%29.aspx

                        WUApiLib.AutomaticUpdatesClass autoUpdate = new WUApiLib.AutomaticUpdatesClass();
                        // The service has to be enabled before the settings are written. Save
                        // stores all three settings together.
                        autoUpdate.EnableService();

                        autoUpdate.Settings.ScheduledInstallationDay = WUApiLib.AutomaticUpdatesScheduledInstallationDay.ausidEveryDay;
                        // Hour of the day, 0 to 23, for the daily scheduled installation.
                        autoUpdate.Settings.ScheduledInstallationTime = 2; // 2am
                        autoUpdate.Settings.NotificationLevel = WUApiLib.AutomaticUpdatesNotificationLevel.aunlScheduledInstallation;
                        autoUpdate.Settings.Save();
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        success = false;
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }

                    return success;
                }

                #endregion
            }
        }
    }
}
