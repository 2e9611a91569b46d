/*
 * Adapts a System.Net WebResponse to the SdWebResponse shape. It exposes HTTP or FTP details when
 * the wrapped response is of that type and neutral values otherwise. Close releases the wrapped
 * response, and Dispose and the finalizer both route to it.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.IO;

namespace Alvovio.Diag.Framework.HTTP
{
    internal class NetWebResponse : SdWebResponse
    {
        // data in respones class is not garanteed to be avilable.. do not use
        private WebResponse _Response;
        private HttpWebResponse _Http; // default uses _Response
        private FtpWebResponse _Ftp; // defaults to Response

        internal NetWebResponse(WebResponse response)
        {
            _Response = response;
            // At most one of these casts succeeds; the other stays null, and both stay null for
            // any other response type.
            _Http = response as HttpWebResponse;
            _Ftp = response as FtpWebResponse;
        }
        #region properties
        public override System.Net.HttpStatusCode StatusCode
        {
            // Non-HTTP responses report 0, which is not a named HttpStatusCode member.
            get { return (_Http == null) ? 0 : _Http.StatusCode; }
        }

        public override FtpStatusCode FtpStatusCode
        {
            get
            {
                return (_Ftp == null) ? FtpStatusCode.Undefined : _Ftp.StatusCode;
            }
        }

        /// <summary>
        /// Needs an open response, because Close clears _Response.
        /// </summary>
        public override long ContentLength
        {
            get { return _Response.ContentLength; }
        }

        public override string ContentType
        {
            get { return _Response.ContentType; }
        }
        #endregion
        public override Stream GetResponseStream()
        {
            return _Response.GetResponseStream();
        }

        public override string GetResponseHeader(string name)
        {
            return (_Http == null) ? null : _Http.GetResponseHeader(name);
        }

        public override void Dispose()
        {
            Close();
        }

        ~NetWebResponse()
        {
            Dispose();
        }

        public override void Close()
        {
            // Closing once and then nulling the field means repeated Close, Dispose or finalizer
            // calls do nothing.
            if (_Response != null)
            {
                _Response.Close();
                _Response = null;
            }
            _Http = null;
            _Ftp = null;
        }

        /// <summary>
        /// Returns null after Close.
        /// </summary>
        public override WebResponse AsWebResponse()
        {
            return _Response;
        }
        public override System.Security.Cryptography.X509Certificates.X509Certificate2 GetServerCertificate()
        {
            throw new NotSupportedException();
        }
    }
}
