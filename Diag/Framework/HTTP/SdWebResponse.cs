/*
 * SdWebResponse is the abstract response shape callers use. WinWebResponse implements it over an
 * HttpRequest, reading status, headers, body and server certificate from that request. It takes a
 * reference on the request, its connection and its session when built, and releases all three in
 * Close, which Dispose and the finalizer also run. The nested WebResponseWrapper adapts a
 * WinWebResponse to System.Net.WebResponse by forwarding to it.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Alvovio.Diag.Framework.HTTP
{
    /// <summary>
    /// An abstract web response class providing the same functionality as Windows Web Response
    /// and the .Net web response. This can be used to provide web functionality independent of
    /// Net or Windows web services.
    /// </summary>
    public abstract class SdWebResponse : IDisposable
    {
        public abstract HttpStatusCode StatusCode {get;}
        public abstract FtpStatusCode FtpStatusCode { get; }
        public abstract long ContentLength { get; }
        public abstract string ContentType { get; }

        public abstract Stream GetResponseStream();
        public abstract X509Certificate2 GetServerCertificate();
        public abstract string GetResponseHeader(string name);

        public abstract void Close();
        public abstract void Dispose();

        /// <summary>
        /// Lets this response be passed to code that takes a System.Net WebResponse.
        /// </summary>
        public abstract WebResponse AsWebResponse();

    }

    /// <summary>
    /// An implementation of the Sd Web Response for Windows Web Services
    /// </summary>
    internal class WinWebResponse : SdWebResponse
    {
        #region WebResponseWrapper
        /// <summary>
        /// Forwards length, type, headers, stream and Close to the wrapped response. Setters ignore
        /// their values; ResponseUri and serialization throw NotImplementedException.
        /// </summary>
        private class WebResponseWrapper : WebResponse
        {
            /// <summary>
            /// This class will return a Wrapper WebResponse class whcih will emulate the functionality
            /// that code or libraries that depend on a .Net WebResponse expect.
            /// </summary>
            private WinWebResponse _Response;

            public WebResponseWrapper(WinWebResponse response) { _Response = response; }
            public override bool IsFromCache { get { return false; } }
            public override bool IsMutuallyAuthenticated { get { return false; } }
            public override Uri ResponseUri { get { throw new NotImplementedException(); } }
            protected override void GetObjectData(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext) { throw new NotImplementedException(); }

            public override long ContentLength { get { return _Response.ContentLength; } set { } }
            public override string ContentType { get { return _Response.ContentType; } set { } }

            public override WebHeaderCollection Headers
            {
                get
                {
                    var hdrs = new WebHeaderCollection();
                    // A new collection is built on every read, so edits to a returned collection
                    // are not seen by later reads.
                    foreach (var hdr in _Response.request.ResponseHeaders) hdrs.Add(hdr.Key, hdr.Value);
                    return hdrs;
                }
            }

            public override void Close()
            {
                // Closing the wrapper closes the wrapped response too, releasing its request,
                // connection and session.
                _Response.Close();

            }

            public override Stream GetResponseStream() { return _Response.GetResponseStream(); }
        }

        #endregion

        /// <summary>
        /// With a null request, all three fields stay null and no reference is taken. Otherwise,
        /// each object held gets AddRef, so it lives at least as long as this response.
        /// </summary>
        public WinWebResponse(HttpRequest request)
        {
            if (request != null)
            {
                session = request.Session;
                connection = request.Connection;
                this.request = request;
            }
            if (session != null) session.AddRef();
            if (connection != null) connection.AddRef();
            if (request != null) request.AddRef();
        }

        #region web_response_overrides

        /// <summary>
        /// Valid only before Close, because Close sets request to null.
        /// </summary>
        public override HttpStatusCode StatusCode { get { return (HttpStatusCode)request.ResponseStatusCode; } }
        public override FtpStatusCode FtpStatusCode { get { throw new NotImplementedException(); } }

        public override long ContentLength
        {
            get
            {
                try
                {
                    // A missing header gives 0, and so does any exception, such as from parsing
                    // "abc". The header is looked up once for the check and again for the parse.
                    if (request.GetResponseHeaderValue("Content-Length") != null)
                    {
                        return long.Parse(request.GetResponseHeaderValue("Content-Length"));
                    }
                    return 0;
                }
                catch { return 0; }
            }
        }

        public override string ContentType
        {
            get
            {
                // Any exception from the lookup gives null instead of propagating.
                try { return request.GetResponseHeaderValue("Content-Type"); }
                catch { return null; }
            }
        }

        /// <summary>
        /// Each call returns a new stream object over the same request.
        /// </summary>
        public override Stream GetResponseStream() { return new WinWebResponseStream(request); }

        public override string GetResponseHeader(string name) { return request.GetResponseHeaderValue(name); }

		public override void Dispose() { Close(); }

        /// <summary>
        /// The finalizer runs the same Close path, so a response that is never disposed still
        /// releases what it holds.
        /// </summary>
        ~WinWebResponse() { Dispose(); }

        /// <summary>
        /// Releases in the order request, connection, session. Each field ends as null, so a second
        /// Close disposes nothing more.
        /// </summary>
        public override void Close()
        {
            Close(ref request);
            Close(ref connection);
            Close(ref session);
        }

        /// <summary>
        /// The is-check is false for null, so only a held object is disposed. The ref parameter
        /// clears the caller's field.
        /// </summary>
        private void Close<T>(ref T obj) where T : WinHttpObject
        {
            if (obj is T) obj.Dispose();
            obj = default(T);
        }

        public override WebResponse AsWebResponse() { return new WebResponseWrapper(this); }

        public override X509Certificate2 GetServerCertificate() { return request.GetResponseServerCertificate(); }

        #endregion

        private InternetSession session;
        private Connection connection;
        private HttpRequest request;
    }
}
