/*
 * Copies the "extensions" section of the Chrome Default profile's Preferences file into
 * chrome.json in the temp folder. Run finds the file under the local application data folder,
 * parses it as JSON, selects the token and writes its text, overwriting any earlier chrome.json. A
 * missing file is logged as information and gives Failed. Read, parse and write errors are caught
 * and also give Failed.
 */
using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Products
{
    public class ScBrowserInfo : Collector
    {
        public ScBrowserInfo()
        {
        }

        public override Tables.SdCmdTbl.Status Run()
        {
            string chromepreferenceFile = null;
            if (!GetChromePreferencesFile(out chromepreferenceFile))
            {
                return Status.Failed;
            }

            try
            {
                string _jsonstring = File.ReadAllText(chromepreferenceFile);
                string extensiontoken;
                if (!GetJsonToken(_jsonstring, "extensions", out extensiontoken))
                {
                    return Status.Failed;
                }

                File.WriteAllText(Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), "chrome.json"), extensiontoken);
            }
            catch (Exception)
            {
                return Status.Failed;
            }

            return Status.Complete;
        }

        /// <summary>
        /// Only the Default profile path is checked; other profiles are not looked at. The out
        /// value is set even when the file is missing, and the log entry records that path.
        /// </summary>
        private bool GetChromePreferencesFile(out string chromePreferenceFile)
        {
            chromePreferenceFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Google\\Chrome\\User Data\\Default\\Preferences");

            if (!File.Exists(chromePreferenceFile))
            {
                using (Db _db = App.Current.Sdb.OpenDb())
                {
                    new SdCmdLog(new ObjectName(this), Tables.SdCmdLogTbl.EntryType.Info, "Couldn't find chrome preference file " + chromePreferenceFile).Write(_db);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// SelectToken returns null when the path is absent, and the ToString call then throws;
        /// Run's catch turns that into Failed. The method returns false when the serialized text is
        /// empty.
        /// </summary>
        private bool GetJsonToken( string jsonstring, string findtoken,out string tokenValue)
        {
            JToken token = JObject.Parse( jsonstring );
            tokenValue = ( token.SelectToken( findtoken ) ).ToString();
            return !tokenValue.IsNullOrEmpty();
        }
    }
}
