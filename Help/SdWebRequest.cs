using System;
using System.IO;
using System.Net;
using Alvovio.Diag.Framework.HTTP;

namespace Alvovio.Help
{
    /// <summary>
    /// A web request over the .NET web stack, the counterpart of SdWebResponse. Every request
    /// offers TLS 1.2, which the CRM and the upload servers require.
    /// </summary>
    public class SdWebRequest : IDisposable
    {
        private WebRequest _Request;

        static SdWebRequest()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        private SdWebRequest(WebRequest request)
        {
            _Request = request;
        }

        public static SdWebRequest Create(string uri)
        {
            return new SdWebRequest(WebRequest.Create(uri));
        }

        /// <summary>
        /// Sends the request that setup prepares (setup may be null) and returns its response. An
        /// error status throws WebException, whose Response carries the server's answer.
        /// </summary>
        public static SdWebResponse GetResponse(string uri, Action<SdWebRequest> setup, bool disable_proxy)
        {
            using (var request = Create(uri))
            {
                if (disable_proxy)
                    request._Request.Proxy = new WebProxy();
                if (setup != null)
                    setup(request);
                return new NetWebResponse(request._Request.GetResponse());
            }
        }

        public static SdWebResponse GetHttpResponse(string uri, Action<SdWebRequest> setup)
        {
            return GetResponse(uri, setup, false);
        }

        private HttpWebRequest Http { get { return _Request as HttpWebRequest; } }

        public string Method { get { return _Request.Method; } set { _Request.Method = value; } }
        public string ContentType { get { return _Request.ContentType; } set { _Request.ContentType = value; } }
        public long ContentLength { get { return _Request.ContentLength; } set { _Request.ContentLength = value; } }
        public bool KeepAlive { get { return Http != null && Http.KeepAlive; } set { if (Http != null) Http.KeepAlive = value; } }
        public bool AllowAutoRedirect { get { return Http != null && Http.AllowAutoRedirect; } set { if (Http != null) Http.AllowAutoRedirect = value; } }

        public Stream GetRequestStream()
        {
            return _Request.GetRequestStream();
        }

        /// <summary>
        /// Null when the address is not an ftp:// address.
        /// </summary>
        public FtpWebRequest GetFtpWebRequest()
        {
            return _Request as FtpWebRequest;
        }

        public WebRequest AsWebRequest()
        {
            return _Request;
        }

        /// <summary>
        /// The response, once taken, belongs to the caller, so disposing only drops the reference.
        /// </summary>
        public void Dispose()
        {
            _Request = null;
        }
    }
}
