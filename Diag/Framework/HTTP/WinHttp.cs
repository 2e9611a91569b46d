/*
 * Declares the P/Invoke entry points into WinHttp.dll and Crypt32.dll, with enums and structs that
 * mirror the native constants and layouts, and converts WinHTTP error codes into managed
 * exceptions. Every import except WinHttpCheckPlatform sets SetLastError, so after a call returns
 * zero or false, ThrowExceptionForLastError can read the failing call's code through
 * Marshal.GetLastWin32Error. Wrappers such as InternetSession and Connection call these functions,
 * pass each result through WinHttpObject.Check, and pick the WinHttpSetOption overload whose
 * buffer type matches the option.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Threading;

namespace Alvovio.Diag.Framework.HTTP
{    
    // This class wraps the methods from WinHTTP.DLL
    public static class WinHttp
    {  
        #region WinHttp Externs
        /// <summary>
        /// CharSet.Unicode marshals strings as UTF-16 to match the wide-character parameters. The
        /// defaults open a synchronous session (Flags.None) that takes proxy settings from the
        /// system and has no named proxy or bypass list. The call returns a zero handle on failure.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern IntPtr WinHttpOpen(
            String pwszUserAgent,
            AccessType dwAccessType = AccessType.DefaultProxy,
            String pwszProxyName = null,
            String pwszProxyBypass = null,
            Flags dwFlags = Flags.None
            );

        /// <summary>
        /// Resolves the proxy for one URL using the auto-proxy options. The proxy and bypass lists
        /// come back as raw string pointers inside WINHTTP_PROXY_INFO, so the caller reads them
        /// with Marshal and is responsible for releasing them.
        /// </summary>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WinHttpGetProxyForUrl(IntPtr hSession, string lpcwszUrl, ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions, out WINHTTP_PROXY_INFO pProxyInfo);
                
        /// <summary>
        /// Takes a session handle and returns a connection handle for one server name and port, or
        /// zero on failure. UInt16 limits the port to 0 through 65535, and the reserved value must
        /// stay 0.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern IntPtr WinHttpConnect(
            IntPtr hSession,
            String pswzServerName,
            UInt16 nServerPort,
            UInt32 dwReserved = 0
            );

        /// <summary>
        /// A null version and a null referrer leave those values to WinHTTP. The accept types
        /// marshal as an array of string pointers that the native side walks until it reaches a
        /// null entry, so callers must end the array with null, as Connection does.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern IntPtr WinHttpOpenRequest(
            IntPtr hConnect,
            String pwszVerb,
            String pwszObjectName,
            String pwszVersion,
            String pwszReferrer,
            [MarshalAs(UnmanagedType.LPArray)]
            String[] ppwszAcceptTypes,
            Flags dwFlags
            );

        /// <summary>
        /// Sends the request line, any extra headers and an optional body. The headers length is
        /// given explicitly. lpOptional points at body bytes that the caller keeps alive during the
        /// call. dwOptionalLength and dwTotalLength default to 0 for a request without a body.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern bool WinHttpSendRequest(
            IntPtr hRequest,
            String pwszHeaders,
            UInt32 dwHeadersLength,
            IntPtr lpOptional,
            UInt32 dwOptionalLength = 0,
            UInt32 dwTotalLength = 0,
            byte[] dwContext = null
            );

        /// <summary>
        /// Waits for the response to the sent request. It must follow WinHttpSendRequest on the
        /// same handle, and the reserved argument must stay null.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpReceiveResponse(
            IntPtr hRequest,
            byte[] lpReserved = null
            );

        /// <summary>
        /// lpdwBufferLength counts bytes in both directions: the caller passes the buffer size and
        /// gets back the bytes written, or the size needed when the buffer is too small. This
        /// overload passes the index as a raw pointer, so IntPtr.Zero can skip it.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern bool WinHttpQueryHeaders(
            IntPtr hRequest,
            InfoLevel dwInfoLevel,
            String pwszName,
            byte[] lpBuffer,
            ref UInt32 lpdwBufferLength,
            IntPtr lpdwIndex
            );

        /// <summary>
        /// The same call with the index passed by reference, for stepping through repeated headers
        /// of one name: the index starts at 0 and WinHTTP advances it after each match.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern bool WinHttpQueryHeaders(
    IntPtr hRequest,
    InfoLevel dwInfoLevel,
    String pwszName,
    byte[] lpBuffer,
    ref UInt32 lpdwBufferLength,
    ref UInt32 lpdwIndex
    );

        /// <summary>
        /// Reports how many body bytes can be read now; 0 after a successful call means the body
        /// has been fully read.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpQueryDataAvailable(
            IntPtr hRequest,
            out UInt32 lpdwNumberOfBytesAvailable
            );

        /// <summary>
        /// Reads up to dwNumberOfBytesToRead bytes into lpBuffer. [Out] copies the native writes
        /// back into the managed array, and a read count of 0 marks the end of the body.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpReadData(
            IntPtr hRequest,
            [Out] byte[] lpBuffer,
            UInt32 dwNumberOfBytesToRead,
            out UInt32 lpdwNumberOfBytesRead
            );
        /// <summary>
        /// An overload whose read-count argument is typed as a byte array defaulting to null, so
        /// the call can be made without asking for the count.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpReadData(
            IntPtr hRequest,
            byte[] lpBuffer, // 6500 //readbuffer min
            UInt32 dwNumberOfBytesToRead,
            byte[] lpdwNumberOfBytesRead = null
            );
        /// <summary>
        /// Writes request body bytes after WinHttpSendRequest; the number of bytes actually written
        /// comes back in lpdwNumberOfBytesWritten.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpWriteData(
            IntPtr hInternet,
            byte[] buffer, // write buffer size is min.. 6500
            UInt32 dwNumberOfBytesToWrite,
            out UInt32 lpdwNumberOfBytesWritten
            );

        /// <summary>
        /// Releases a WinHTTP handle of any type; WinHttpObject.Dispose calls it once the reference
        /// count reaches zero.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpCloseHandle(
            IntPtr hInternet
            );

        /// <summary>
        /// There is no SetLastError here: InternetSession.Create turns a false result straight into
        /// PlatformNotSupportedException without reading an error code.
        /// </summary>
        [DllImport("WinHttp.dll")]
        static internal extern bool WinHttpCheckPlatform();

        /// <summary>
        /// All four values are in milliseconds. InternetSession passes every argument explicitly,
        /// so the defaults below apply only to callers that leave arguments out.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetTimeouts(
              IntPtr hInternet,                    // Session handle
              int dwResolveTimeout = 0,            // Initial timeout, used by DNS, before Connect
              int dwConnectTimeout = 60000,        // Initial timeout, server "Accept" time out on TCP port
              int dwSendTimeout = 30000,           // Initial timeout, Time allowed for a data packet "Send" to the sever
              int dwReceiveTimeout = 30000         // Initial timeout, Time allowed for a data packet "Receive" from the sever
              );


        /// <summary>
        /// Raw form: lpBuffer holds the option's bytes and dwBufferLength gives their count.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
                    IntPtr hInternet,
                    Option dwOption,
                    byte[] lpBuffer,
                    UInt32 dwBufferLength
            );

        /// <summary>
        /// A C# bool marshals as a four-byte Win32 BOOL by default, which is why the length
        /// defaults to sizeof(UInt32), which is 4.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
                    IntPtr hInternet,
                    Option dwOption,
                    ref bool lpBuffer,
                    UInt32 dwBufferLength = sizeof(UInt32)
            );

        /// <summary>
        /// For numeric options such as timeouts or buffer sizes, which take a single DWORD.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref UInt32 lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
            );

        /// <summary>
        /// For string options; the length has no default, so the caller must state it.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            String lpBuffer,
            UInt32 dwBufferLength
            );

        /// <summary>
        /// This typed overload and the ones below each pass a four-byte int-backed enum by
        /// reference with a default length of 4, so the compiler checks that the value type matches
        /// the option, for example SecurityFlags with Option.SecurityFlags.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref SecurityFlags lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
            );

        /// <summary>
        /// Used with Option.DisableFeature; the flags can be ORed together, for example Cookies |
        /// Redirects = 3.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref DisableFeature lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
            );
        
        /// <summary>
        /// Used with Option.EnableFeature.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref EnableFeature lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
        );

        /// <summary>
        /// Used with Option.RedirectPolicy by InternetSession.AllowRedirect.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref RedirectPolicy lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
        );

        /// <summary>
        /// Used with Option.SecureProtocols by the InternetSession constructor, which retries with
        /// TLS1 alone when this call returns false.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpSetOption(
            IntPtr hInternet,
            Option dwOption,
            ref SecureProtocols lpBuffer,
            UInt32 dwBufferLength = sizeof(UInt32)
            );
        
        /// <summary>
        /// Sets credentials for one target and scheme on a request handle. The password is a raw
        /// pointer rather than a marshaled string, so the caller supplies the unmanaged UTF-16
        /// buffer and controls how long it lives and when it is cleared.
        /// </summary>
        [DllImport("WinHttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static internal extern bool WinHttpSetCredentials(
            IntPtr hRequest,
            AuthTarget AuthTargets,
            AuthScheme AuthScheme,
            String pwszUserName,
            IntPtr pwszPassword,
            byte[] pAuthParams = null
            );

        /// <summary>
        /// After a 401 or 407 response, reports every scheme the target offers as a bit mask, the
        /// first scheme the server listed, and whether the server or the proxy asked.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpQueryAuthSchemes(
            IntPtr hRequest,
            out AuthScheme lpdwSupportedSchemes,
            out AuthScheme lpdwFirstScheme,
            out AuthTarget pdwAuthTarget
            );

        /// <summary>
        /// Reads a pointer-sized option value, such as a certificate context for
        /// Option.ServerCertContext; on input, lpdwBufferLength is the byte size of the buffer.
        /// </summary>
        [DllImport("WinHttp.dll", SetLastError = true)]
        static internal extern bool WinHttpQueryOption(
            IntPtr hInternet,
            Option dwOption,
            out IntPtr buffer,
            ref uint lpdwBufferLength
        );

        /// <summary>
        /// Releases a certificate context pointer, such as one obtained through WinHttpQueryOption
        /// with Option.ServerCertContext.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        static internal extern bool CertFreeCertificateContext(IntPtr pCertContext);
        #endregion WinHttp Externs

        /// <summary>
        /// Maps the calling thread's last Win32 error to a managed exception, so it must run right
        /// after the failing import and before any other call that sets the last error. Example: a
        /// timed-out receive leaves 12002 and produces a WebException with status Timeout. Codes
        /// without a mapping go through GetHRForLastWin32Error and ThrowExceptionForHR, which
        /// throws the exception that matches that HRESULT.
        /// </summary>
        public static void ThrowExceptionForLastError()
        {
            switch (Marshal.GetLastWin32Error())
            {
                case 12002: // ERROR_WINHTTP_TIMEOUT,  The request has timed out.            
                    throw new WebException("Timeout", WebExceptionStatus.Timeout);
                // Both URL errors surface as UriFormatException rather than WebException.
                case 12005: // ERROR_WINHTTP_INVALID_URL
                case 12006: // ERROR_WINHTTP_UNRECOGNIZED_SCHEME,  The URL specified a scheme other than "http:" or "https:".
                    throw new UriFormatException();
                case 12007: // .ERROR_WINHTTP_NAME_NOT_RESOLVED
                    throw new WebException("Error resolving DNS name", WebExceptionStatus.NameResolutionFailure);
                case 12029: // ERROR_WINHTTP_CANNOT_CONNECT
                case 12030: // ERROR_WINHTTP_CONNECTION_ERROR
                    throw new WebException("Cannot connect", WebExceptionStatus.ConnectFailure);
                case 12032: // ERROR_WINHTTP_RESEND_REQUEST
                    throw new WebException("Resend request", WebExceptionStatus.UnknownError);
                case 12152: // ERROR_WINHTTP_INVALID_SERVER_RESPONSE from NormalizeStatus It indicates the web server returns an undefined status code.
                    throw new WebException("Invalid server response", WebExceptionStatus.ServerProtocolViolation);
                case 12153: // ERROR_WINHTTP_INVALID_HEADER, A header value passed to WinHttpSendRequest contained an invalid character.
                    throw new WebException("Invalid header", WebExceptionStatus.ProtocolError);
                case 12175: // ERROR_WINHTTP_SECURE_FAILURE, The requested secure HTTP protocol could not be engaged.
                    throw new WebException("HTTPS failure", WebExceptionStatus.SecureChannelFailure);

                    //WebExceptionStatus.TrustFailure = Unable to trust the certificate.
                case 12037: //ERROR_WINHTTP_SECURE_CERT_DATE_INVALID, The server certificate has an invalid date.
                    // Each certificate validation failure in this group, except the channel error
                    // 12157, gets status TrustFailure with a message that names the specific
                    // check.
                    throw new WebException("Certificate is expired or not yet valid", WebExceptionStatus.TrustFailure);
                case 12038: // ERROR_WINHTTP_SECURE_CERT_CN_INVALID, The server certificate has an incorrect name. SslPolicyErrors.RemoteCertificateNameMismatch
                    throw new WebException("Certificate name is invalid", WebExceptionStatus.TrustFailure);
                case 12045: // ERROR_WINHTTP_SECURE_INVALID_CA
                    throw new WebException("Certificate authority not trusted", WebExceptionStatus.TrustFailure);
                case 12057: // ERROR_WINHTTP_SECURE_CERT_REV_FAILED, Unable to check the the server certificate's revocation status. SslPolicyErrors.RemoteCertificateChainErrors
                    throw new WebException("Revocation check failed", WebExceptionStatus.TrustFailure);
                case 12157: // ERROR_WINHTTP_SECURE_CHANNEL_ERROR
                    throw new WebException("Secure channel error", WebExceptionStatus.SecureChannelFailure);
                case 12169: // ERROR_WINHTTP_SECURE_INVALID_CERT, An error in parsing the server certificate occurred.
                    throw new WebException("Invalid certificate", WebExceptionStatus.TrustFailure);
                case 12170: // ERROR_WINHTTP_SECURE_CERT_REVOKED, The server certificate has been revoked due to a Certificate Revocation List check.
                    throw new WebException("Certificate is revoked", WebExceptionStatus.TrustFailure);
                case 12179:	// ERROR_WINHTTP_SECURE_CERT_WRONG_USAGE
                    throw new WebException("Wrong certificate usage", WebExceptionStatus.TrustFailure);
                case 12178: // The WinHTTP function failed to automatically detect the location of the WPAD server. If the location of the proxy cannot be resolved by DNS or DHCP.
                    throw new WebException("Proxy cannot be located", WebExceptionStatus.ProxyNameResolutionFailure);
                case 12166: // ERROR_WINHTTP_SCRIPT_EXECUTION_ERROR, An error occurred executing the script code in the Proxy Auto-Configuration (PAC) file.
                    // The WebException(string) constructor used here and in the next three cases
                    // leaves Status set to UnknownError.
                    throw new WebException("An error occurred executing the script code in the Proxy Auto-Configuration (PAC) file.");
                case 12018: // ERROR_WINHTTP_INCORRECT_HANDLE_TYPE, The type of handle supplied is incorrect for this operation.
                    throw new WebException("The type of handle supplied is incorrect for this operation.");
                case 12015: // ERROR_WINHTTP_LOGIN_FAILURE
                    throw new WebException("The login attempt failed.");
                case 12167: // ERROR_WINHTTP_AUTO_PROXY_SERVICE_ERROR, The PAC file could not be downloaded.
                    throw new WebException("The PAC file could not be downloaded.");
                case 8: // __HRESULT_FROM_WIN32(ERROR_NOT_ENOUGH_MEMORY), Not enough memory was available to complete the requested operation.
                    // This is not a WebException, so callers that catch only WebException will not
                    // see it.
                    throw new Exception("Not enough memory was available to complete the requested operation.");

                default: // Unexpected WinHTTP error
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    return;
            }
        }        
        #region enums
        /// <summary>
        /// Values for WinHttpOpen's dwAccessType and for WINHTTP_PROXY_INFO.dwAccessType; Create
        /// picks DefaultProxy or NoProxy.
        /// </summary>
        internal enum AccessType
        {
            // WINHTTP_OPEN_REQUEST Object
            DefaultProxy = 0, //Retrieves the proxy settings from the registry.
            NoProxy = 1, //Does not use a proxy.
            NamedProxy = 3, // Passes a pointer to a string that contains the proxy name. The proxy name is the name or IP address of a proxy server.
        };

        /// <summary>
        /// Bits for WINHTTP_AUTOPROXY_OPTIONS.AutoDetectFlags when AutoProxyFlags.AutoDetect is
        /// set; Dhcp | DnsA = 3 tries both.
        /// </summary>
        [Flags]
        [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
        internal enum AutoDetectType
        {
            None = 0,
            Dhcp = 1,
            DnsA = 2,
        }
        /// <summary>
        /// Modes for WINHTTP_AUTOPROXY_OPTIONS.Flags: AutoDetect discovers the script,
        /// AutoProxyConfigUrl uses AutoConfigUrl, and the two may be ORed together.
        /// </summary>
        [Flags]
        internal enum AutoProxyFlags
        {
            AutoDetect = 1,
            AutoProxyConfigUrl = 2,
            RunInProcess = 65536,
            RunOutProcessOnly = 131072,
        }

        /// <summary>
        /// Shared by WinHttpOpen and WinHttpOpenRequest: Async applies when opening a session,
        /// while Secure and the escape and cache flags apply to requests. Connection.OpenRequest
        /// sets Secure for HTTPS. Refresh is another name for BypassProxyCache, and both equal
        /// 0x100.
        /// </summary>
        [Flags]
        internal enum Flags
        {
            None = 0,
            //Enables the insertion of percent characters into the request.Any percent characters encountered in pwszHeadersand lpOptionalwill be escaped and encoded as UTF - 8 before being sent to the server.
            EscapePercent = 4, //WINHTTP_FLAG_ESCAPE_PERCENT
            NullCodepage = 8, //WINHTTP_FLAG_NULL_CODEPAGE
            EscapeDisable = 0x00000040,    //WINHTTP_FLAG_ESCAPE_DISABLE
            EscapeDisableQuery = 0x00000080,   //WINHTTP_FLAG_ESCAPE_DISABLE_QUERY
            BypassProxyCache = 0x00000100,  //WINHTTP_FLAG_BYPASS_PROXY_CACHE
            Secure = 0x00800000, //WINHTTP_FLAG_SECURE
            Async = 0x10000000,//WINHTTP_FLAG_ASYNC
            Refresh = BypassProxyCache  //WINHTTP_FLAG_REFRESH
        }

        /// <summary>
        /// Most members name one header or status value, and Custom asks for the header named in
        /// pwszName. The Flag members are modifiers ORed onto a code; for example, StatusCode |
        /// FlagNumber = 19 | 0x20000000 returns the status as a 32-bit number instead of text.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId = "int64")]
        internal enum InfoLevel
        {
            Accept = 24,
            AcceptCharset = 25,
            AcceptEncoding = 26,
            AcceptLanguage = 27,
            AcceptRanges = 42,
            Age = 48,
            Allow = 7,
            AuthenticationInfo = 76,
            Authorization = 28,
            CacheControl = 49,
            Connection = 23,
            ContentBase = 50,
            ContentDescription = 4,
            ContentDisposition = 47,
            ContentEncoding = 29,
            ContentID = 3,
            ContentLanguage = 6,
            ContentLength = 5,
            ContentLocation = 51,
            ContentMD5 = 52,
            ContentRange = 53,
            ContentTransferEncoding = 2,
            ContentType = 1,
            Cookie = 44,
            Cost = 15,
            Custom = 65535,
            Date = 9,
            DerivedFrom = 14,
            ETag = 54,
            Expect = 68,
            Expires = 10,
            Forwarded = 30,
            From = 31,
            Host = 55,
            IfMatch = 56,
            IfModifiedSince = 32,
            IfNoneMatch = 57,
            IfRange = 58,
            IfUnmodifiedSince = 59,
            Link = 16,
            LastModified = 11,
            Location = 33,
            /// <summary>
            /// Max and PassportConfig share the value 78, so converting 78 back to a name can give
            /// either one.
            /// </summary>
            Max = 78,
            MaxForwards = 60,
            MessageID = 12,
            MIMEVersion = 0,
            OrigURI = 34,
            PassportURLs = 77,
            PassportConfig = 78,
            Pragma = 17,
            ProxyAuthenticate = 41,
            ProxyAuthorization = 61,
            ProxyConnection = 69,
            ProxySupport = 75,
            Public = 8,
            Range = 62,
            RawHeaders = 21,
            RawHeadersCRLF = 22,
            Referer = 35,
            Refresh = 46,
            RequestMethod = 45,
            RetryAfter = 36,
            Server = 37,
            SetCookie = 43,
            StatusCode = 19,
            StatusText = 20,
            Title = 38,
            TransferEncoding = 63,
            UnlessModifiedSince = 70,
            Upgrade = 64,
            URI = 13,
            UserAgent = 39,
            Vary = 65,
            Version = 18,
            Via = 66,
            Warning = 67,
            WWWAuthenticate = 40,
            //Flags (ORS into a primary code)
            FlagNumber = 0x20000000, // WINHTTP_QUERY_FLAG_NUMBER
            /// <summary>
            /// 0x80000000 is above int.MaxValue, so unchecked wraps it to int.MinValue to fit the
            /// int-based enum.
            /// </summary>
            FlagRequestHeaders = unchecked((int)0x80000000), // WINHTTP_QUERY_FLAG_REQUEST_HEADERS
            FlagSystemTime = 0x40000000 // WINHTTP_QUERY_FLAG_SYSTEMTIME
        }

        /// <summary>
        /// Sequential layout reproduces the native struct field by field, so the order and sizes
        /// here must not change; the private reserved fields stay at zero but keep
        /// AutoLogonIfChallenged at its native offset.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId = "int32")]
        [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct WINHTTP_AUTOPROXY_OPTIONS
        {
            public AutoProxyFlags Flags;
            public AutoDetectType AutoDetectFlags;
            /// <summary>
            /// Marshaled as a pointer to a UTF-16 string; it is read when Flags includes
            /// AutoProxyConfigUrl.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String AutoConfigUrl;
            private IntPtr lpvReserved;
            private Int32 dwReserved;

            /// <summary>
            /// Marshaled as a four-byte BOOL to match the width of the native field.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool AutoLogonIfChallenged;
        }

        /// <summary>
        /// Bits for Option.SecureProtocols. All is SSL2 | SSL3 | TLS1 = 0x08 | 0x20 | 0x80 = 0xA8,
        /// so it does not include TLS1_1 or TLS1_2; InternetSession builds 0x80 | 0x200 | 0x800 =
        /// 0xA80 instead.
        /// </summary>
        [Flags]
        internal enum SecureProtocols
        {
            SSL2 = 0x00000008, // WINHTTP_FLAG_SECURE_PROTOCOL_SSL2
            SSL3 = 0x00000020, // WINHTTP_FLAG_SECURE_PROTOCOL_SSL3
            TLS1 = 0x00000080, // WINHTTP_FLAG_SECURE_PROTOCOL_TLS1
            TLS1_1 = 0x00000200, // WINHTTP_FLAG_SECURE_PROTOCOL_TLS1_1
            TLS1_2 = 0x00000800, // WINHTTP_FLAG_SECURE_PROTOCOL_TLS1_2
            All = SSL2 | SSL3 | TLS1 // WINHTTP_FLAG_SECURE_PROTOCOL_ALL
        }

        /// <summary>
        /// Option codes for WinHttpSetOption and WinHttpQueryOption. The chosen overload must match
        /// the data type each option expects, such as a DWORD for timeouts or a string for
        /// UserAgent.
        /// </summary>
        internal enum Option
        {
            Callback = 1, // WINHTTP_OPTION_CALLBACK
            ResolveTimeout = 2, // WINHTTP_OPTION_RESOLVE_TIMEOUT
            ConnectTimeout = 3, // WINHTTP_OPTION_CONNECT_TIMEOUT
            ConnectRetries = 4, // WINHTTP_OPTION_CONNECT_RETRIES
            SendTimeout = 5, // WINHTTP_OPTION_SEND_TIMEOUT
            ReceiveTimeout = 6, // WINHTTP_OPTION_RECEIVE_TIMEOUT
            ReceiveResponseTimeout = 7,// WINHTTP_OPTION_RECEIVE_RESPONSE_TIMEOUT
            HandleType = 9, // WINHTTP_OPTION_HANDLE_TYPE
            ReadBufferSize = 12, // WINHTTP_OPTION_READ_BUFFER_SIZE
            WriteBufferSize = 13, // WINHTTP_OPTION_WRITE_BUFFER_SIZE
            ParentHandle = 21, // WINHTTP_OPTION_PARENT_HANDLE
            ExtendedError = 24, // WINHTTP_OPTION_EXTENDED_ERROR
            SecurityFlags = 31, // WINHTTP_OPTION_SECURITY_FLAGS
            SecurityCertificateStruct = 32, // WINHTTP_OPTION_SECURITY_CERTIFICATE_STRUCT
            URL = 34, // WINHTTP_OPTION_URL
            SecurityKeyBitness = 36, // WINHTTP_OPTION_SECURITY_KEY_BITNESS
            Proxy = 38, // WINHTTP_OPTION_PROXY
            UserAgent = 41, // WINHTTP_OPTION_USER_AGENT
            ContextValue = 45, // WINHTTP_OPTION_CONTEXT_VALUE
            ClientCertContext = 47, // WINHTTP_OPTION_CLIENT_CERT_CONTEXT

            RequestPriority = 58, // WINHTTP_OPTION_REQUEST_PRIORITY
            HTTPVersion = 59, // WINHTTP_OPTION_HTTP_VERSION
            DisableFeature = 63, // WINHTTP_OPTION_DISABLE_FEATURE
            Codepage = 68, // WINHTTP_OPTION_CODEPAGE
            MaxConnsPerServer = 73, // WINHTTP_OPTION_MAX_CONNS_PER_SERVER
            MaxConnsPer1_0Server = 74, // WINHTTP_OPTION_MAX_CONNS_PER_1_0_SERVER
            AutoLogonPolicy = 77, // WINHTTP_OPTION_AUTOLOGON_POLICY
            ServerCertContext = 78, // WINHTTP_OPTION_SERVER_CERT_CONTEXT
            EnableFeature = 79, // WINHTTP_OPTION_ENABLE_FEATURE
            WorkerThreadCount = 80, // WINHTTP_OPTION_WORKER_THREAD_COUNT
            PassportCobrandingText = 81, // WINHTTP_OPTION_PASSPORT_COBRANDING_TEXT
            PassportCobrandingURL = 82, // WINHTTP_OPTION_PASSPORT_COBRANDING_URL
            ConfigurePassportAuth = 83, // WINHTTP_OPTION_CONFIGURE_PASSPORT_AUTH
            SecureProtocols = 84, // WINHTTP_OPTION_SECURE_PROTOCOLS
            EnableTracing = 85, // WINHTTP_OPTION_ENABLETRACING
            PassportSignOut = 86, // WINHTTP_OPTION_PASSPORT_SIGN_OUT
            PassportReturnURL = 87, // WINHTTP_OPTION_PASSPORT_RETURN_URL
            RedirectPolicy = 88, // WINHTTP_OPTION_REDIRECT_POLICY
            MaxHTTPAutomaticRedirects = 89, // WINHTTP_OPTION_MAX_HTTP_AUTOMATIC_REDIRECTS
            MaxHTTPStatusContinue = 90, // WINHTTP_OPTION_MAX_HTTP_STATUS_CONTINUE
            MaxResponseHeaderSize = 91, // WINHTTP_OPTION_MAX_RESPONSE_HEADER_SIZE
            MaxResponseDrainSize = 92, // WINHTTP_OPTION_MAX_RESPONSE_DRAIN_SIZE
            ConnectionInfo = 93, // WINHTTP_OPTION_CONNECTION_INFO
            ClientCertIssuerList = 94, // WINHTTP_OPTION_CLIENT_CERT_ISSUER_LIST
            SPN = 96, // WINHTTP_OPTION_SPN
            GlobalProxyCreds = 97, // WINHTTP_OPTION_GLOBAL_PROXY_CREDS
            GlobalServerCreds = 98, // WINHTTP_OPTION_GLOBAL_SERVER_CREDS
            UnloadNotifyEvent = 99, // WINHTTP_OPTION_UNLOAD_NOTIFY_EVENT
            RejectUserPwdInURL = 100, // WINHTTP_OPTION_REJECT_USERPWD_IN_URL
            UseGlobalServerCredentials = 101, // WINHTTP_OPTION_USE_GLOBAL_SERVER_CREDENTIALS

            // Read/Write Credentials Options
            Username = 0x1000, // WINHTTP_OPTION_USERNAME
            Password = 0x1001, // WINHTTP_OPTION_PASSWORD
            ProxyUsername = 0x1002, // WINHTTP_OPTION_PROXY_USERNAME
            ProxyPassword = 0x1003, // WINHTTP_OPTION_PROXY_PASSWORD
        }

        /// <summary>
        /// Values for Option.RedirectPolicy; InternetSession.AllowRedirect maps true to
        /// DisallowHttpsToHttp and false to Never.
        /// </summary>
        internal enum RedirectPolicy
        {
            Never = 0,
            DisallowHttpsToHttp = 1,
            Always = 2
        }

        /// <summary>
        /// Flags for Option.SecurityFlags. Each Ignore bit, set on a request before sending,
        /// relaxes the matching certificate check that otherwise fails with one of the TrustFailure
        /// errors in ThrowExceptionForLastError, for example IgnoreUnknownCA with 12045. The Secure
        /// and Strength bits report on an established connection.
        /// </summary>
        [Flags]
        internal enum SecurityFlags
        {
            None = 0,
            Secure = 0x00000001, // SECURITY_FLAG_SECURE
            IgnoreUnknownCA = 0x00000100, // SECURITY_FLAG_IGNORE_UNKNOWN_CA
            IgnoreCertWrongUsage = 0x00000200, // SECURITY_FLAG_IGNORE_CERT_WRONG_USAGE
            IgnoreCertCNInvalid = 0x00001000, // SECURITY_FLAG_IGNORE_CERT_CN_INVALID
            IgnoreCertDateInvalid = 0x00002000, // SECURITY_FLAG_IGNORE_CERT_DATE_INVALID
            StrengthMedium = 0x40000000, // SECURITY_FLAG_STRENGTH_MEDIUM
            StrengthStrong = 0x20000000, // SECURITY_FLAG_STRENGTH_STRONG
            StrengthWeak = 0x10000000, // SECURITY_FLAG_STRENGTH_WEAK
        }

        /// <summary>
        /// The target argument for WinHttpSetCredentials and a result of WinHttpQueryAuthSchemes.
        /// </summary>
        internal enum AuthTarget
        {
            Server = 0x00000000, //WINHTTP_AUTH_TARGET_SERVER
            Proxy = 0x00000001 // WINHTTP_AUTH_TARGET_PROXY
        }

        /// <summary>
        /// A bit mask, so the supported-schemes result of WinHttpQueryAuthSchemes can combine
        /// several values, for example NTLM | Negotiate = 0x12; WinHttpSetCredentials is given a
        /// single value.
        /// </summary>
        [Flags]
        public enum AuthScheme
        {
            None = 0,
            Basic = 0x00000001, //WINHTTP_AUTH_SCHEME_BASIC
            NTLM = 0x00000002, //WINHTTP_AUTH_SCHEME_NTLM
            Passport = 0x00000004, //WINHTTP_AUTH_SCHEME_PASSPORT
            Digest = 0x00000008,
            Negotiate = 0x00000010,
        }

        [Flags]
        internal enum DisableFeature
        {
            Cookies = 1, // WINHTTP_DISABLE_COOKIES
            Redirects = 2, // WINHTTP_DISABLE_REDIRECTS
            Authentication = 4, // WINHTTP_DISABLE_AUTHENTICATION
            KeepAlive = 8 // WINHTTP_DISABLE_KEEP_ALIVE
        }

        /// <summary>
        /// Not marked [Flags]; each value is one feature to turn on through Option.EnableFeature.
        /// </summary>
        internal enum EnableFeature
        {
            SSLRevocation = 1, // WINHTTP_ENABLE_SSL_REVOCATION
            SSLRevertImpersonation = 2, // WINHTTP_ENABLE_SSL_REVERT_IMPERSONATION
        }
        #endregion enums
        #region structs
        /// <summary>
        /// Output of WinHttpGetProxyForUrl. The proxy list and the bypass list are native string
        /// pointers, not marshaled strings, so they are read with Marshal.PtrToStringUni.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct WINHTTP_PROXY_INFO
        {
            internal AccessType dwAccessType;
            internal IntPtr pwszProxy;
            internal IntPtr pwszProxyBypass;
        }


        #endregion structs

    }
}
