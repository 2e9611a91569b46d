using Alvovio.Diag.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Alvovio.Help
{
    /// <summary>
    /// This class searches registry for all installed browsers on the system and identifies
    /// the version of each installed browser.
    /// </summary>
    public class BrowserInfo
    {
        public List<Browser> InstalledBrowsers { get; private set; }

        /// <summary>
        /// Parameterless constructor. Only searches the installed browsers in the registry
        /// and fills InstalledBrowsers list with all installed browsers.
        /// </summary>
        public BrowserInfo()
        {
            // currentStep is sent as the report info so a failure can be placed within the
            // constructor.
            string currentStep = "Step0";
            try
            {
                // The WOW6432Node view is read first and then the native view; a subkey name
                // already read from the first view is not added again.
                var internetKeys = new[]
                {
                    Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet"),
                    Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet")
                }.Where(key => key != null).ToList();
                // When neither key exists InstalledBrowsers stays null, so ContainsBrowser throws
                // inside its try and returns false.
                if (internetKeys.Count == 0)
                {
                    return;
                }
                currentStep = "Step1";
                var seenSubkeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                InstalledBrowsers = new List<Browser>();
                currentStep = "Step2";
                foreach (var internetKey in internetKeys)
                foreach (var subkey in internetKey.GetSubKeyNames())
                {
                    if (!seenSubkeys.Add(subkey))
                    {
                        continue;
                    }
                    // Entries containing this name are skipped and never listed as browsers.
                    if (subkey.Contains("VMWAREHOSTOPEN", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    var browserObj = CreateBrowser(internetKey, subkey);
                    if (browserObj != null)
                    {
                        InstalledBrowsers.Add(browserObj);
                    }
                }
                currentStep = "Step3";
                string MicrosoftEdgeVersion;
                // Edge is added separately from the package repository, so it appears even without
                // a StartMenuInternet entry.
                if (IsEdgeBrowserPresent(out MicrosoftEdgeVersion))
                    InstalledBrowsers.Add(new Browser() { DisplayName = "Microsoft Edge", BROWSERNAME = BROWSERNAMES.MICROSOFTEDGE, InstalledVersion = MicrosoftEdgeVersion });
            }
            catch (Exception ex)
            {
                ExtensionMethods.ReportTo(ex, ReportException.To.AlvovioAndDb, currentStep);
            }
        }

        /// <summary>
        /// Given the key for the StartMenuInternet and a key for one of the installed browsers in it initializes a Browser class object of that browser.
        /// Based on the passed Browser class object retrieves the installed version of that browser and returns that populated Browser class object.
        /// </summary>
        /// <param name="internetKey">StartInternetMenu registry subkey.</param>
        /// <param name="subKeyName">One of the subkeys in the StartMenuInternet.</param>
        /// <returns>Returns a Browser Class object that represents a single installed browser</returns>
        private static Browser CreateBrowser(RegistryKey internetKey, string subKeyName)
        {
            // A browser whose display name matches none of the checks keeps the default
            // BROWSERNAME value.
            Browser browserInstance = new Browser();
            var browserKey = internetKey.OpenSubKey(subKeyName);
            if (null == browserKey)
            {
                return null;
            }
            var browserValue = browserKey.GetValue(null);
            if (null != browserValue)
            {
                string stringval = browserValue.ToString();
                browserInstance.DisplayName = stringval;
                if (stringval.Contains("chrome", StringComparison.OrdinalIgnoreCase))
                {
                    browserInstance.BROWSERNAME = BROWSERNAMES.CHROME;
                }
                else if (stringval.Contains("firefox", StringComparison.OrdinalIgnoreCase))
                {
                    browserInstance.BROWSERNAME = BROWSERNAMES.FIREFOX;
                }
                else if (stringval.Contains("opera", StringComparison.OrdinalIgnoreCase))
                {
                    browserInstance.BROWSERNAME = BROWSERNAMES.OPERA;
                }
                else if (stringval.Contains("internet explorer", StringComparison.OrdinalIgnoreCase))
                {
                    browserInstance.BROWSERNAME = BROWSERNAMES.INTERNETEXPLORER;
                }
                else if (stringval.Contains("safari", StringComparison.OrdinalIgnoreCase))
                {
                    browserInstance.BROWSERNAME = BROWSERNAMES.SAFARI;
                }
            }
            // InstalledVersion stays "unknown" whenever the command key, path check or version
            // read fails.
            browserInstance.InstalledVersion = "unknown";
            var shellOpenCommandKey = browserKey.OpenSubKey(@"shell\open\command");
            if (null == shellOpenCommandKey)
            {
                return browserInstance;
            }
            // The command's default value is assumed to exist; a null value throws here and ends
            // the whole scan through the constructor's catch.
            browserInstance.Path = shellOpenCommandKey.GetValue(null).ToString().StripQuotes();
            if (browserInstance.Path == null)
            {
                return browserInstance;
            }
            try
            {
                // Only paths that begin with a drive root such as C:\ are read; a command with
                // arguments after the quoted path fails the character check and keeps "unknown".
                if (IsValidPath(browserInstance.Path))
                    browserInstance.InstalledVersion = FileVersionInfo.GetVersionInfo(browserInstance.Path).ProductVersion;
            }
            catch (FileNotFoundException)
            {

            }
            catch (ArgumentException)
            {

            }
            catch (PathTooLongException)
            {

            }

            return browserInstance;
        }

        /// <summary>
        /// Checks if the path contains any invalid characters.
        /// </summary>
        /// <param name="path"> The path which needs to be checked.</param>
        /// <returns>false if the invalid characters are present else returns true</returns>
        private static bool IsValidPath(string path)
        {
            // Checks the first three characters against a drive root, e.g. "C:\Program
            // Files\x.exe" passes and "\\server\x.exe" does not.
            Regex driveCheck = new Regex(@"^[a-zA-Z]:\\$");

            // A path shorter than three characters makes Substring throw
            // ArgumentOutOfRangeException, which the caller does not catch.
            if (!driveCheck.IsMatch(path.Substring(0, 3))) return false;

            string strTheseAreInvalidFileNameChars = new string(Path.GetInvalidPathChars());
            // Adds the colon, slash, question mark, asterisk and quote, which are not in the
            // invalid path list but cannot appear after the drive prefix.
            strTheseAreInvalidFileNameChars += @":/?*" + "\"";

            Regex containsABadCharacter = new Regex("[" + Regex.Escape(strTheseAreInvalidFileNameChars) + "]");
            if (containsABadCharacter.IsMatch(path.Substring(3, path.Length - 3))) return false;

            return true;
        }

        /// <summary>
        /// checks if any version of Microsoft Edge browser is present in the machine or not.
        /// </summary>
        /// <param name="installedVersion">It is an output parameter, fills the version of the microsft edge if it is present in the system, null if edge is not present in the system.</param>
        /// <returns>true if the msedge is present else false</returns>
        private bool IsEdgeBrowserPresent(out string installedVersion)
        {
            installedVersion = null;
            var internetKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\PackageRepository\Packages");
            if (null == internetKey)
                return false;
            var subkeys = internetKey.GetSubKeyNames();
            // Only the first matching package is used, even if several versions are registered.
            var subKeyName = subkeys.FirstOrDefault(key => key.StartsWith("Microsoft.MicrosoftEdge_"));
            if (subKeyName != null)
            {
                // Takes the text between the first and second underscore of the package name as
                // the version.
                installedVersion = subKeyName.Split('_')[1];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true or false based on the BROWSERNAME and VERSION passed.
        /// </summary>
        /// <param name="name"> Which browser?</param>
        /// <param name="version">If Version is also mentioned will check that version or higher version of the mentioned browser is present or not.</param>
        /// <returns>true or false</returns>
        public bool ContainsBrowser(BROWSERNAMES name, string version = "")
        {
            // Only the first browser with the given name is checked; a later entry with a higher
            // version is never considered.
            bool retVal = false;
            try
            {
                SdVersion minVersion = null;
                if (!string.IsNullOrEmpty(version))
                {
                    minVersion = new SdVersion(SdVersion.Type.Full, version);
                }
                foreach (var browser in InstalledBrowsers)
                {
                    if (browser.BROWSERNAME == name)
                    {
                        if (null != minVersion)
                        {
                            // An "unknown" version that SdVersion cannot parse throws and is
                            // logged, and the method returns false.
                            bool result = new SdVersion(SdVersion.Type.Full, browser.InstalledVersion) >= minVersion;
                            if (result) return retVal = true;
                            else return retVal = false;
                        }
                        return retVal = true;
                    }
                }
                retVal = false;
            }
            catch (Exception ex)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Exception, "ContainsBrowser(BROWSERNAMES,version):" + ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// checks if the passed browser is present in the InstalledBrowsers list with the same BROWSERNAME and VERSION.
        /// </summary>
        /// <param name="browserReq">A browser class object which needs to be searched in the list.</param>
        /// <returns>True if present else false</returns>
        public bool ContainsBrowser(Browser browserReq)
        {
            bool retVal = false;
            try
            {
                foreach (var browser in InstalledBrowsers)
                {
                    if (browser.BROWSERNAME == browserReq.BROWSERNAME)
                    {
                        browserReq.DisplayName = browser.DisplayName;
                        browserReq.InstalledVersion = browser.InstalledVersion;
                        if (!string.IsNullOrEmpty(browserReq.RequiredVersion))
                        {
                            var installedVersion = new SdVersion(SdVersion.Type.Full, browser.InstalledVersion);
                            var requiredVersion = new SdVersion(SdVersion.Type.Full, browserReq.RequiredVersion);
                            if (installedVersion >= requiredVersion)
                            {
                                return retVal = true;
                            }
                            else return retVal = false;
                        }
                        return retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Exception, "ContainsBrowser():" + ex.Message);
            }
            return retVal;

        }

        public bool IsInternetExplorerInstalled { get { return ContainsBrowser(BROWSERNAMES.INTERNETEXPLORER); } }
        public bool IsEdgeInstalled { get { return ContainsBrowser(BROWSERNAMES.MICROSOFTEDGE); } }
        public bool IsChromeInstalled { get { return ContainsBrowser(BROWSERNAMES.CHROME); } }
        public bool IsFirefoxInstalled { get { return ContainsBrowser(BROWSERNAMES.FIREFOX); } }
        public bool IsOperaInstalled { get { return ContainsBrowser(BROWSERNAMES.OPERA); } }
        public bool IsSafariInstalled { get { return ContainsBrowser(BROWSERNAMES.SAFARI); } }
        /// <summary>
        /// The only member here that tolerates a null list.
        /// </summary>
        public bool IsAnyBrowserPresent { get { return InstalledBrowsers != null && InstalledBrowsers.Count > 0; } }
    }

    /// <summary>
    /// Browser object representing a single browser. contains properties that are related to that browser
    /// </summary>
    public class Browser
    {
        public string DisplayName { get; set; }
        public BROWSERNAMES BROWSERNAME { get; set; }
        public string Path { get; set; }
        public string InstalledVersion { get; set; }
        public string RequiredVersion { get; set; }

        /// <summary>
        /// Can be used while looking for a specific browser and here you can mentione the minmum required version.
        /// </summary>
        /// <param name="name"> Type of browser</param>
        /// <param name="requiredVersion">Version of the browser</param>
        public Browser(BROWSERNAMES name, string requiredVersion)
        {
            BROWSERNAME = name;
            RequiredVersion = requiredVersion;
        }

        public Browser() { }
    }

    /// <summary>
    /// extences the string class adding a method to remove quotes
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// If the string starts and ends with a quote, removes those two quotes
        /// </summary>
        /// <param name="s"> original string</param>
        /// <returns>out put string without the enclosing quotes</returns>
        internal static string StripQuotes(this string s)
        {
            if (s.EndsWith("\"") && s.StartsWith("\""))
            {
                return s.Substring(1, s.Length - 2);
            }
            return s;
        }
    }
}
