using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using Microsoft.Win32;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Send page analytics ping to monitor the usage of our tools. This is done through a query string
    /// sent to the QARS server.
    /// </summary>
    public static class SelsarexTelemetry
    {
        /// <summary>
        /// QARS server URL; the TelemetryUrl setting replaces it
        /// </summary>
        private static string BaseUrl
        {
            get { return Alvovio.Help.Settings.ApplicationSettings.Get("TelemetryUrl", "https://telemetry.example/n/p"); }
        }

        #region Module
        /// <summary>
        /// Module parameter in the query. To be provided by the analytics and reporting team. 
        /// </summary>
        private const string LogCollectionModule = "24002";
        /// <summary>
        /// Each constant is the module id sent as the "module" query value and picks which report
        /// the server files the ping under.
        /// </summary>
        private const string UIPingsModule = "24003";
        private const string ErrorModule = "24004";
        private const string CTUCleanerModule = "24005";
        private const string CTUDeletionFailedModule = "24006";
        private const string CTUImprovementModule = "24007";
        #endregion
        /// <summary>
        /// Each query include the SessionID value that identifies the tool session.
        /// </summary>
        private static readonly string Ping_SessionID = SdGuid.Guid().Substring(30);

        /// <summary>
        /// Each query include Product short name. To be provided by the analytics and reporting team.
        /// </summary>
        private const string ToolShortName = "mat";
        /// <summary>
        /// These values are read once, when the class is first used; later registry changes are not
        /// seen until the process restarts.
        /// </summary>
        private static readonly ProductInfo ProductInfo = ProductInfo.GetProductInfo();
        private static readonly string OsVersion = Environment.OSVersion.Version.ToString();
        /// <summary>
        /// The culture LCID is split into primary and sub language ids and sent as two hex bytes
        /// joined by a dot.
        /// </summary>
        private static readonly string LanguageId = string.Format("{0:X2}.{1:X2}", PRIMARYLANGID(CultureInfo.CurrentCulture.LCID), SUBLANGID(CultureInfo.CurrentCulture.LCID));

        /// <summary>
        /// Send Log Collection Ping
        /// </summary>
        /// <param name="LogCollectionType">Type of Log Collection</param>
        /// <param name="DebugLogInfo">Eligibility Check </param>
        /// <param name="LogDuration">Log Collection Time</param>
        public static void SendLogPing(string LogCollectionType, string DebugLogInfo, string LogDuration)
        {
            // Unlike the other pings, this one puts the tool short name in "a" and the session id
            // in "b", and its three values are not URL-encoded.
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}&d={4}&e={5}", GetBasicPingURL(SelsarexTelemetry.LogCollectionModule), ToolShortName, Ping_SessionID, LogCollectionType, DebugLogInfo, LogDuration);
            // The request runs on a .NET pool thread so the caller never waits on the network and
            // never sees a failure.
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }

        /// <summary>
        /// Send UI Ping
        /// </summary>
        /// <param name="UiItem">UI Item</param>
        public static void SendUiPing(string UiItem)
        {
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}", GetBasicPingURL(SelsarexTelemetry.UIPingsModule), Ping_SessionID, ToolShortName, HttpUtility.UrlEncode(UiItem));
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }

        /// <summary>
        /// Send Error ping
        /// </summary>
        /// <param name="ErrorDetails">Error Details</param>
        /// <param name="ModuleName">Module Name in which error happened</param>
        public static void SendErrorPing(string ErrorDetails, string ModuleName = null)
        {
            // The error text is cut to at most 255 characters before encoding. With no module
            // name, the name of the calling method is sent instead.
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}&d={4}", GetBasicPingURL(SelsarexTelemetry.ErrorModule), Ping_SessionID, ToolShortName,
                HttpUtility.UrlEncode(ErrorDetails.Substring(0, Math.Min(ErrorDetails.Length, 255))), HttpUtility.UrlEncode(ModuleName.IsNullOrEmpty() ? ObjectName.ParentMethod.ToString(): ModuleName));
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }

        /// <summary>
        /// Report the problems (if any) Error pings ping for CTU Deletion Failed items which are outsiders for CTU Cleaner
        /// </summary>
        /// <param name="ItemPath">Details of CTU item which are not deleted</param>
        /// <param name="ItemCategory">Category of item</param>
        /// <param name="ItemSubCategory">Sub Category of item</param>
        public static void SendCTUFailedItemsPing(string ItemPath, string ItemCategory, string ItemSubCategory)
        {

            // The item path is cut to at most 200 characters before encoding. Category and
            // subcategory are encoded as they are.
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}&d={4}",
            GetBasicPingURL(SelsarexTelemetry.CTUDeletionFailedModule), Ping_SessionID, HttpUtility.UrlEncode(ItemPath.Substring(0, Math.Min(ItemPath.Length, 200))),
            HttpUtility.UrlEncode(ItemCategory), HttpUtility.UrlEncode(ItemSubCategory));
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }

        /// <summary>
        /// Report the Advantage of CTU scan
        /// </summary>
        /// <param name="Disk_Space_Improvement">Improvement Percentage of Disk Space  (Between 0 to 100)</param>
        /// <param name="Startup_Items_Improvement">Improvement Percentage of Startup Count (Between 0 to 100)</param>
        /// <param name="Services_Improvement">Improvement Percentage of Starup Services Count (Between 0 to 100)</param>
        /// <param name="Scheduled_Tasks_Improvement">Improvement Percentage of Scheduled Task Count (Between 0 to 100)</param>
        /// <param name="Disk_Space_Reclaimed">Amount of Disk Space reclaim during scan in Bytes</param>
        public static void SendCTUImprovementPing(int Disk_Space_Improvement, int Startup_Items_Improvement, int Services_Improvement, int Scheduled_Tasks_Improvement, long Disk_Space_Reclaimed)
        {
            // The improvement values are sent as plain integers; nothing here checks the 0 to 100
            // range.
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}&d={4}&e={5}&f={6}",
             GetBasicPingURL(SelsarexTelemetry.CTUImprovementModule), Ping_SessionID, Disk_Space_Improvement, Startup_Items_Improvement, Services_Improvement, Scheduled_Tasks_Improvement, Disk_Space_Reclaimed);
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }


        /// <summary>
        /// Send CTU Ping
        /// </summary>
        /// <param name="ScanCategory">Category</param>
        /// <param name="ScanSubCategory">Sub Category</param>
        /// <param name="DeletedFiles">No of Deleted Files</param>
        /// <param name="DeletedSize">Space reclaim by Deleted Files</param>
        /// <param name="MarkedForDeletion">No of files that can be deleted in quarantine process</param>
        /// <param name="MarkedForDeletionSize">Space reclaim after deleting MarkedForDeletion Files</param>
        /// <param name="FailedFiles">Deletion of File Failed </param>
        /// <param name="FailedFilesSize">Space reclaim after deleting FailedFiles</param>
        public static void SendCTUPing(string ScanCategory, string ScanSubCategory, long DeletedFiles, long DeletedSize, long MarkedForDeletion, long MarkedForDeletionSize, long FailedFiles, long FailedFilesSize)
        {
            string fullUrl = string.Format("{0}&a={1}&b={2}&c={3}&d={4}&e={5}&f={6}&g={7}&h={8}&i={9}",
                GetBasicPingURL(SelsarexTelemetry.CTUCleanerModule), Ping_SessionID, HttpUtility.UrlEncode(ScanCategory), HttpUtility.UrlEncode(ScanSubCategory),
                DeletedFiles, DeletedSize, MarkedForDeletion, MarkedForDeletionSize, FailedFiles, FailedFilesSize);
            ThreadPool.QueueUserWorkItem(o => SendPing(fullUrl));
        }

        /// <summary>
        /// Wrapper fucntion to perform the Ping
        /// </summary>
        /// <param name="url"></param>
        private static void SendPing(string url)
        {
            // The result is filled in but never returned or logged, so every failure, including a
            // bad status or a bad body, is dropped silently.
            PingResult pingResult = new PingResult();
            HttpWebRequest request = CreateRequest(url);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // A 200 response has its body parsed as a number; any other status gives -1.
                    pingResult.ReturnCode = (response.StatusCode == HttpStatusCode.OK) ? GetResponseData(response) : -1L;
                    if (response != null) pingResult.Status = response.StatusCode;
                }
            }
            catch (Exception ex)
            {
                pingResult.ReturnCode = -1L;
                pingResult.Exception = ex;
            }
        }

        /// <summary>
        /// Get Response
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static long GetResponseData(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                long data = -1L;
                // A body that is not a number leaves data at 0, because TryParse sets its out
                // value to zero when it fails.
                long.TryParse(reader.ReadToEnd(), out data);
                return data;
            }
        }

        /// <summary>
        /// Create HTTPWEBREQUEST for Send Ping
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static HttpWebRequest CreateRequest(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // KeepAlive is off, so each ping opens and closes its own connection.
            request.KeepAlive = false;
            request.ContentType = "text/html";
            return request;
        }

        /// <summary>
        /// Create common URL for Ping
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        private static string GetBasicPingURL(string moduleId)
        {
            // This builds the shared prefix with "?", so every ping adds its own fields with "&".
            return string.Format("{0}?module={1}&language={2}&product={3}&version={4}&MID={5}&SKU={6}&OS={7}&age={8}", BaseUrl, moduleId, LanguageId, ProductInfo.Name, ProductInfo.Version, ProductInfo.MID, ProductInfo.SKU, OsVersion, ProductInfo.AgeInDays);
        }

        /// <summary>
        /// The low 10 bits of the LCID hold the primary language id.
        /// </summary>
        private static int PRIMARYLANGID(int lcid) => (ushort)lcid & 1023;

        /// <summary>
        /// The bits above the low 10 of the 16-bit LCID hold the sublanguage id.
        /// </summary>
        private static int SUBLANGID(int lcid) => (int)(ushort)lcid >> 10;
    }
    internal class ProductInfo
    {

        /// <summary>
        /// Product info keys. 
        /// </summary>
        private static readonly string PRODUCT_REG_KEY = @"Software\Selsarex\{0C55C096-0F1D-4F28-AAA2-85EF591126E7}";
        private static readonly string IdentifierKey = @"Identifiers";
        private static readonly string ProdductInfoKey = @"ProductInfo";
        private static readonly string ProductName = @"PRODUCTNAME";
        private static readonly string ProductVersion = @"PRODUCTVERSION";
        private static readonly string Mid = @"MID";
        private static readonly string ProductSKU = @"SKUf";


        #region Properties
        /// <summary>
        /// Product name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Product version, empty if not found
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Product SKU, 0000 by default
        /// </summary>
        public string SKU { get; set; }

        /// <summary>
        /// example 56
        /// </summary>
        public int AgeInDays { get; set; }

        /// <summary>
        /// Machine id, 0000 by default
        /// </summary>
        public string MID { get; set; }

        public static ProductInfo GetProductInfo()
        {
            // SKU and MID start as "0000" and stay that way when their subkeys are missing. When a
            // subkey exists but lacks the value, "00000" is used.
            ProductInfo productInfo = new ProductInfo()
            {
                SKU = "0000",
                MID = "0000"
            };
            var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PRODUCT_REG_KEY);
            // Without the product key, Name and Version stay null and go into the URL as empty
            // text.
            if (key == null) return productInfo; //product is not installed

            productInfo.Name = key.GetValue(ProductName) != null ? key.GetValue(ProductName).ToString() : string.Empty;
            productInfo.Version = key.GetValue(ProductVersion) != null ? key.GetValue(ProductVersion).ToString() : string.Empty;

            RegistryKey prodInfo = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Path.Combine(PRODUCT_REG_KEY, ProdductInfoKey));
            if (prodInfo != null)
            {
                productInfo.SKU = prodInfo.GetValue(ProductSKU) != null ? prodInfo.GetValue(ProductSKU).ToString() : "00000";
            }

            RegistryKey identifiers = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Path.Combine(PRODUCT_REG_KEY, IdentifierKey));
            if (identifiers != null)
            {
                productInfo.MID = identifiers.GetValue(Mid) != null ? identifiers.GetValue(Mid).ToString() : "00000";
            }
            return productInfo;
        }
        #endregion
    }

    /// <summary>
    /// Ping return result
    /// </summary>
    internal class PingResult
    {
        #region Properties
        public long ReturnCode { get; set; }
        public HttpStatusCode Status { get; set; }
        public Exception Exception { get; set; }
        #endregion
    }
}
