/*
 * Lists the Windows services on the machine and turns each non-driver service with a resolvable
 * executable into a startup item. Services are skipped when their publisher contains "Microsoft"
 * or "Alvovio", or when the publisher is unknown and the file lies under the Windows directory.
 * Scan collects every item first, saves the whole list through StartupItemDataManager, and then
 * yields display wrappers. Both methods are iterators, so nothing runs until the caller starts
 * enumerating. Progress events fire during collection and once more at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// Items scanner for Windows services
    /// </summary>
    public class ServicesStartupItemScanner : IStartupItemScanner
    {
        #region Fields

        /// <summary>
        /// Reference for services key path
        /// </summary>
        private static readonly string ServicesKey = @"HKLM\SYSTEM\CurrentControlSet\Services";

        /// <summary>
        /// Reference for value representing service file path,
        /// </summary>
        /// <remarks>
        /// path of the service file obtained from this value in registry
        /// </remarks>
        private static readonly string ServiceFilePathValue = "ImagePath";

        #endregion

        /// <summary>
        /// Scans Windows services
        /// </summary>
        /// <returns>List of items</returns>
        public IEnumerable<CtuStartupDisplayItem> Scan()
        {
            var startupItems = new List<CtuStartupItem>();

            // AddRange enumerates the lazy service iterator to its end, so every service is
            // examined and the completion event fires before anything is saved.
            startupItems.AddRange(this.GetServiceStartupItems());

            // Saving happens once, on the first MoveNext of Scan, with the full list, before any
            // display item reaches the caller.
            StartupItemDataManager.SaveItems(startupItems);

            foreach (var item in startupItems)
            {
                yield return new CtuStartupDisplayItem(item);
            }
        }

        /// <summary>
        /// Evetn handler for progress update
        /// </summary>
        public event EventHandler<ProgressEventArgs> ScanProgressUpdated;

        /// <summary>
        /// Invokes event
        /// </summary>
        /// <param name="e">Progress</param>
        private void OnScanProgressUpdated(ProgressEventArgs e)
        {
            // With no subscribers the event is null, so this check skips raising it.
            if (ScanProgressUpdated != null)
            {
                ScanProgressUpdated(this, e);
            }
        }

        /// <summary>
        /// Scans and gets startup item details from Windows services
        /// </summary>
        /// <returns>Collection of StartupItem object containing info</returns>
        private IEnumerable<CtuStartupItem> GetServiceStartupItems()
        {
            ServiceController[] serviceList = ServiceController.GetServices();

            int servicesCount = serviceList.Length;
            int currentCount = 0;
            var winDir = System.Environment.ExpandEnvironmentVariables("%systemroot%");

            foreach (var service in serviceList)
            {
                // The counter goes up before the driver filter, so drivers count toward progress
                // too. If there are fewer than ten services, only the final completion event is
                // raised.
                if (++currentCount % 10 == 0)
                {
                    // Percent is computed in double and truncated. For example, with 250 services,
                    // the tenth gives 10/250*100 = 4 and the twentieth gives 8.
                    OnScanProgressUpdated(new ProgressEventArgs(ProgressEventArgs.Progress.eDownloading, (int)(((double)currentCount) / servicesCount * 100)));
                }

                // Adapter and the three driver types are excluded, so only Win32 service processes
                // go on.
                bool isNotAService = service.ServiceType == ServiceType.Adapter
                    || service.ServiceType == ServiceType.FileSystemDriver
                    || service.ServiceType == ServiceType.KernelDriver
                    || service.ServiceType == ServiceType.RecognizerDriver;

                if (isNotAService)
                {
                    // It is a driver, not a service
                    continue;
                }

                CtuStartupItem startupItem = null;
                try
                {
                    // An empty path comes back when the registry key or its ImagePath value cannot
                    // be read; such services are skipped.
                    var serviceFile = GetServiceExecutablePath(service.ServiceName);
                    if (string.IsNullOrEmpty(serviceFile))
                    {
                        continue;
                    }

                    var serviceFilePath = CtuHelper.GetFilePath(serviceFile);
                    // The " (x86)" fallback is tried only when the path contains "(x86)" and the
                    // file is missing. If the stripped path also does not exist, the service is
                    // dropped.
                    if (serviceFilePath.IndexOf("(x86)", StringComparison.OrdinalIgnoreCase) > 0 && !File.Exists(serviceFilePath))
                    {
                        //By mistake if the (x86) is created in32 bit. Remove the (x86) and check if exists. This issue is seen in Windows Server 2008.
                        serviceFilePath = serviceFilePath.Replace(" (x86)", string.Empty);
                        if (!File.Exists(serviceFilePath))
                        {
                            continue;
                        }
                    }
                    var publisher = CtuHelper.GetPublisher(serviceFilePath);

                    // This is a substring match, so any publisher text that contains either name
                    // is excluded.
                    if (publisher.IndexOf("Microsoft") >= 0 ||
                        publisher.IndexOf("Alvovio") >= 0)
                    {
                        continue;
                    }

                    // In Windows 8 access to executables under 'systemroot\Windows' are allowed
                    // so even if executable is not signed, skip it
                    if (IsPublisherUnknown(publisher) && serviceFilePath.IndexOf(winDir, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        continue;
                    }

                    // Both statuses start equal. Stopped and StopPending map to Disabled; every
                    // other state, such as Running, Paused or StartPending, maps to Enabled.
                    startupItem = new CtuStartupItem
                    {
                        InitialStatus = (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending) ? CtuStartupItemStatus.Disabled : CtuStartupItemStatus.Enabled,
                        CurrentStatus = (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending) ? CtuStartupItemStatus.Disabled : CtuStartupItemStatus.Enabled,
                        ProgramName = service.DisplayName,
                        FileName = serviceFile,
                        Path = serviceFilePath,
                        Publisher = publisher,
                        CreatedOn = DateTime.UtcNow,
                        ModifiedOn = DateTime.UtcNow,
                        ErrorMessage = string.Empty,
                        StartupType = CtuStartupItemType.Service,
                        ProgramDescription = CtuHelper.GetServiceDescription(service.ServiceName, serviceFile)
                    };
                }
                catch (Exception e)
                {
                    // On any exception in this block the item stays null, so the service is logged
                    // and left out rather than ending the scan.
                    LoggingHelper.LogCTUEntry(string.Format("Error in service {0} with exc {1}", service.ServiceName, e.Message), Tables.SdCmdLogTbl.EntryType.eStackTrace);
                }

                if (startupItem != null)
                {
                    yield return startupItem;
                }
            }

            // This is reached only when enumeration runs to completion, which Scan guarantees
            // through AddRange.
            OnScanProgressUpdated(new ProgressEventArgs(ProgressEventArgs.Progress.eCompleted, 100));
        }

        private bool IsPublisherUnknown(string publisher)
        {
            // Unknown publishers are recognised by comparing against the translated "unknown"
            // text, so the match depends on the current translation.
            return publisher.Equals(new LtString("CTU_Publisher_Unknown_LT").GetTranslation());
        }

        private static string GetServiceExecutablePath(string serviceName)
        {
            try
            {
                // The key is opened under the Services path using the service's short name, and
                // the host view is used.
                using (RegKey key = RegKey.Open(string.Format(@"{0}\{1}", ServicesKey, serviceName), SystemView.Host64OrHost32BothView))
                {
                    // Quotes are stripped before environment variables are expanded. If the key or
                    // value is missing, a null reaches ExpandEnvironmentVariables, which throws
                    // ArgumentNullException; the catch below turns that into an empty string.
                    return Environment.ExpandEnvironmentVariables((key?.GetStringValue(ServiceFilePathValue, string.Empty))?.Replace("\"", string.Empty));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
