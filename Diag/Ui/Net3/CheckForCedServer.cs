/*
 * Decides whether a configured server answers with its expected login page: IsAccessible fetches
 * the page through GetPage and reports true only when the returned text contains every marker
 * string in _List. GetPage builds the address from the CedServer application setting, falling back
 * to a default host, and turns any exception into null. GetResponse throws for error status codes
 * as well as for connection failures, so these all read as not accessible. Each read of the
 * property makes a new request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>This code check for a web site is accesible 
    /// </summary>
    internal class CheckForCedServer
    {
        #region Private Fields

        /// <summary>
        /// All three markers must appear somewhere in the page, in any order; string.Contains
        /// matches them case-sensitively.
        /// </summary>
        private List<string> _List = new List<string>
                                 {
                                     "<title>Enterprise Telemetrics 1.0</title>",
                                     "var salt_and_nonce = retrieveNonce(username.value);",
                                     "mailto:telemetry-team"
                                 };

        #endregion Private Fields

        #region Internal Properties

        internal bool IsAccessible
        {
            get
            {
                var page = GetPage();
                if (page.IsNullOrEmpty()) return false;
                foreach (var n in _List)
                {
                    if (!page.Contains(n)) return false;
                }
                return true;
            }
        }

        #endregion Internal Properties

        #region Private Methods

        private string GetPage()
        {
            try
            {
                // The CedServer setting (host or host:port), as the telemetry reads it, points the
                // check at another server.
                var wr = (HttpWebRequest)WebRequest.Create("https://" + Alvovio.Help.Settings.ApplicationSettings.Get("CedServer", "ced-stg.telemetry.example") + "/cedmanager/Login.jsp");
                wr.KeepAlive = false;
                wr.ProtocolVersion = HttpVersion.Version10;
                wr.Method = "GET";
                var contentType = "text/html; charset=utf-8";
                wr.ContentType = contentType;
                var response = (HttpWebResponse)wr.GetResponse();
                var responsestream = response.GetResponseStream();
                if (responsestream == null) return null;

                var reader = new StreamReader(responsestream, Encoding.UTF8);
                var read = new Char[1024];
                var sb = new StringBuilder();
                // Reads the body in chunks of up to 1024 characters until Read returns 0; a
                // 2500-character page takes reads of 1024, 1024 and 452, then a final 0.
                var count = reader.Read(read, 0, 1024);
                while (count > 0)
                {
                    sb.Append(read, 0, count);
                    count = reader.Read(read, 0, 1024);
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        #endregion Private Methods
    }
}
