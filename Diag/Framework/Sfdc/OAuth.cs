/*
 * Obtains an OAuth access token for a Salesforce session and revokes it on disposal. The
 * credentials can be posted to an authentication proxy, whose JSON reply supplies a JWT and a SAML
 * assertion, or such values can be passed in directly. FinishTokenAuth then exchanges the JWT, or
 * failing that the SAML assertion, at a token endpoint derived from the assertion itself. All
 * network traffic goes through HttpPost, which sends a SecureHttpPayload built from byte arrays or
 * unmanaged memory blocks rather than one joined string. The access token is kept in an
 * SdSecureString until Dispose revokes and releases it.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;

using Newtonsoft.Json;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework.HTTP;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.Sfdc
   {
   /// <summary>
   /// Mirrors the JSON reply of the authentication proxy; of its fields, only samlresponse and
   /// jwtresponse are read by this class when requesting the token.
   /// </summary>
   public class ProxyResult
      {
      public String status { get; set; }
      public String statusMsg { get; set; }
      public String samlresponse { get; set; }
      public String jwtresponse { get; set; }
      public authenticatedUser authenticatedUser { get; set; }
      }

   /// <summary>
   /// User details inside the proxy reply; the direct TryToGetToken overload fills uid, email and
   /// authenticated itself without any proxy call.
   /// </summary>
   public class authenticatedUser
      {
      public String httpResponseCode { get; set; }
      public Boolean authenticated { get; set; }
      public String uid { get; set; }
      public String firstName { get; set; }
      public String lastName { get; set; }
      public String email { get; set; }
      }

   public class OAuth: IDisposable
      {
      private object _DisposeMutex = new object();

      /// <summary>
      /// Last exception caught by HttpPost, overwritten on each failure and not cleared on success.
      /// </summary>
      private Exception _Exception;
      public ProxyResult ProxyResult { get; set; }
      /// <summary>
      /// Date header of the latest response that HttpPost read normally; replies that end in a
      /// WebException do not update it.
      /// </summary>
      private String ResponseTimestamp = "";
      /// <summary>
      /// Set only by FinishTokenAuth on success and cleared by Dispose; InvalidateToken and
      /// CreateLogoutPayload need it to be non-null.
      /// </summary>
      public Alvovio.Diag.Framework.WinApi.SdSecureString Token { get; private set; }

      /// <summary>
      /// Revokes the token on the server before disposing the local copy, because the revoke
      /// payload is built from Token; a failed revoke post is ignored and disposal still goes
      /// ahead.
      /// </summary>
      public void Dispose()
         {
         lock (_DisposeMutex) // any code that might cause disposal needs to be locked against other code that might cause disposal, or against the final cleanup
            {
            if (this.Token != null)
               {
               this.InvalidateToken();
               Token.Dispose();
               Token = null;
               }
            }
         }

      /// <summary>
      /// Takes SAML and JWT values obtained elsewhere instead of calling the proxy, builds a
      /// ProxyResult marked authenticated, and exchanges them; any exception becomes Failed.
      /// </summary>
      public SfdcSession.AuthError TryToGetToken(string uid, string email, string assertion, string jwt)
         {
         try
            {
            ProxyResult = new ProxyResult { jwtresponse = jwt, samlresponse = assertion, authenticatedUser = new authenticatedUser { email = email, uid = uid, authenticated = true } };
            return FinishTokenAuth();
            }
         catch { }
         return SfdcSession.AuthError.Failed;
         }

      /// <summary>
      /// Posts the user name and password as JSON to the configured proxy, then maps a failure body
      /// to an AuthError by matching error-code substrings.
      /// </summary>
      public SfdcSession.AuthError TryToGetToken(string username, SdSecureString passWord, SdAction midauth_callback = null)
         {
         string response;
         if (!HttpPost(SfdcSession.Servers.AuthProxy, "application/json", CreateProxyPayload(username, passWord), out response))
            {
            // A null response means no request was made or a non-HTTP exception occurred; a
            // WebException without a readable body yields an empty string instead and so falls
            // through to Failed.
            if (response == null)
               {
               return SfdcSession.AuthError.NoResponse;
               }
            if (response.Contains("\"code\":\"SFDC_PORTAL_USER_NOT_FOUND\""))
               {
               SelsarexTelemetry.SendErrorPing("SFDC_PORTAL_USER_NOT_FOUND", "AuthProxy");
               return SfdcSession.AuthError.NotAPortalUser;
               }
            if (response.Contains("\"code\":\"AUTHENTICATION_FAILURE\""))
               {
                return SfdcSession.AuthError.BadCredentials;
               }
            return SfdcSession.AuthError.Failed;
            }

         // Runs only after the proxy answered 200 OK, and before the token exchange begins.
         if (midauth_callback != null)
            {
            midauth_callback();
            }

         try
            {
            // A body that is not valid JSON throws here and is reported as Failed.
            this.ProxyResult = JsonConvert.DeserializeObject<ProxyResult>(response);
            return FinishTokenAuth();
            }
         catch { }
         return SfdcSession.AuthError.Failed;
         }

      /// <summary>
      /// Tries the JWT exchange first and the SAML exchange only if that did not succeed, so when
      /// both fail the reported error is SAML's. For example, with no JWT and a SAML post answered
      /// with 400, the result is SystemError and the rejected-assertion ping is sent.
      /// </summary>
      private SfdcSession.AuthError FinishTokenAuth()
         {
         string response;
         try
            {
            SfdcSession.AuthError result;

            result = AuthenticateJWT(out response);
            if (result != SfdcSession.AuthError.Success)
               {
               result = AuthenticateSAML(out response);
               }

            switch (result)
               {
               case SfdcSession.AuthError.Success:
                  {
                  DebugLog.Current.Write(DebugLog.EntryType.Info, "AuthenticateJWT returned " + result);
                  break;
                  }
               case SfdcSession.AuthError.SystemError:
                  {
                  DebugLog.Current.Write(DebugLog.EntryType.Error, "AuthenticateJWT returned " + result);
                  SelsarexTelemetry.SendErrorPing("SFDC_OAUTH_REJECTED_ASSERTION", "AuthProxy");
                  return result;
                  }
               // Failed from SAML, which covers a missing assertion or a token URL that could not
               // be derived, lands here.
               default:
                  {
                  DebugLog.Current.Write(DebugLog.EntryType.Error, "AuthenticateJWT returned " + result);
                  SelsarexTelemetry.SendErrorPing("SFDC_OAUTH_UNKNOWN_ERROR", "AuthProxy");
                  return result;
                  }
               }
            }
         catch (Exception ex)
            {
            DebugLog.Current.Write(DebugLog.EntryType.Error, "OAuth call failed with exception " + ex.Message);
            return SfdcSession.AuthError.Failed;
            }

         try
            {
            // The token reply must carry access_token; a null value makes ToCharArray throw, which
            // the empty catch turns into Failed.
            OAuthResult resultJsonObj = JsonConvert.DeserializeObject<OAuthResult>(response);
            if (resultJsonObj != null)
               {
               DebugLog.Current.Write(DebugLog.EntryType.Info, "OAuth call succeeded");
               Token = new SdSecureString(resultJsonObj.access_token.ToCharArray());
               resultJsonObj = null;
               return SfdcSession.AuthError.Success;
               }
            }
         catch
         {
         }
      DebugLog.Current.Write(DebugLog.EntryType.Info, "Could not get token from OAuth response");
      return SfdcSession.AuthError.Failed;
      }

      /// <summary>
      /// Returns Failed when there is no JWT or its token URL cannot be derived, and SystemError
      /// when the endpoint answers with anything other than 200 OK.
      /// </summary>
      private SfdcSession.AuthError AuthenticateJWT(out string response)
         {
         response = null;
         try
            {
            if (String.IsNullOrEmpty(ProxyResult.jwtresponse))
               {
               return SfdcSession.AuthError.Failed;
               }
            if (HttpPost(ExtractJWTOAuthServerURL(), "application/x-www-form-urlencoded", CreateJWTOAuthPayload(), out response))
               {
               return SfdcSession.AuthError.Success;
               }
            return SfdcSession.AuthError.SystemError;
            }
         catch
            {
            return SfdcSession.AuthError.Failed;
            }
         }

      /// <summary>
      /// Same contract as AuthenticateJWT, using the SAML assertion and the grant built by
      /// CreateSAMLOAuthPayload.
      /// </summary>
      private SfdcSession.AuthError AuthenticateSAML(out string response)
         {
         response = null;
         try
            {
            if (String.IsNullOrEmpty(ProxyResult.samlresponse))
               {
               return SfdcSession.AuthError.Failed;
               }
            if (HttpPost(ExtractSAMLOAuthServerURL(), "application/x-www-form-urlencoded", CreateSAMLOAuthPayload(), out response))
               {
               return SfdcSession.AuthError.Success;
               }
            return SfdcSession.AuthError.SystemError;
            }
         catch
            {
            return SfdcSession.AuthError.Failed;
            }
         }

      /// <summary>
      /// Decodes the base64 SAML response and takes the Destination attribute of its first element,
      /// the root, as the base of the token URL.
      /// </summary>
      private string ExtractSAMLOAuthServerURL()
         {
         byte[] w = Convert.FromBase64String(ProxyResult.samlresponse);
         using (MemoryStream ms = new MemoryStream(w))
            {
            using (XmlTextReader reader = new XmlTextReader(ms))
               {
               // Prohibiting DTDs and clearing the resolver stops the reader from processing
               // document type declarations or loading external resources while it parses the
               // proxy-supplied XML.
               reader.DtdProcessing = DtdProcessing.Prohibit;
               reader.XmlResolver = null;
               while (reader.Read())
                  {
                  if (reader.NodeType == XmlNodeType.Element)
                     {
                     // A root without Destination yields null, which makes FillOAuthURL throw;
                     // AuthenticateSAML then reports Failed.
                     return FillOAuthURL(reader.GetAttribute("Destination"));
                     }
                  }
               }
            }
         throw new ArgumentException("Response does not contain an OAuth URL", "proxy_response");
         }

      /// <summary>
      /// Takes the middle, payload segment of a three-part JWT, decodes it and uses its aud claim
      /// as the token endpoint base; any other segment count throws, which AuthenticateJWT reports
      /// as Failed.
      /// </summary>
      private string ExtractJWTOAuthServerURL()
         {
         string[] jwtparts = ProxyResult.jwtresponse.Split('.');
         if (jwtparts.Length == 3)
            {
            JWTData jwtdata = JsonConvert.DeserializeObject<JWTData>(Encoding.UTF8.GetString(SdConvert.FromBase64String(jwtparts[1])));
            return FillOAuthURL(jwtdata.aud, false);
            }
         throw new ArgumentException("Response does not contain an OAuth URL", "proxy_response");
         }

      private string FillOAuthURL(string base_url, bool require_so = true)
         {
         if (!base_url.StartsWith("https://"))
            {
            throw new ArgumentException("Not an HTTPS URL", "base_url");
            }

         if (require_so)
            {
            int oi, ni;
            oi = base_url.IndexOf('?');
            ni = base_url.LastIndexOf('?');
            if (oi != ni || oi < 0)
               {
               throw new ArgumentException("URL does not contain 'so' value", "base_url");
               }
            StringBuilder url = new StringBuilder(base_url);
            url.Insert(oi, "/services/oauth2/token");
            return url.ToString();
            }
         else
            {
            return base_url + "/services/oauth2/token";
            }
         }

      /// <summary>
      /// Asks the revoke endpoint to invalidate the current token and ignores the outcome; Token
      /// must be set, since the payload is built before HttpPost's exception handling applies.
      /// </summary>
      public void InvalidateToken()
         {
         string response;
         HttpPost(SfdcSession.Servers.OAuthRevoke, "application/x-www-form-urlencoded", CreateLogoutPayload(), out response);
         }

      /// <summary>
      /// Serialises the JSON with a three-character placeholder where the password goes, then
      /// splits around it so the password part comes separately from GetUTF8StrForJSON. LastIndexOf
      /// matters because username is serialised before password: a user name containing the
      /// placeholder would otherwise move the split into the user name. Substring(breakpoint + 3)
      /// skips the placeholder itself.
      /// </summary>
      private SecureHttpPayload CreateProxyPayload(string userName, SdSecureString passWord)
         {
         var prefix = JsonConvert.SerializeObject(new { username = userName, password = "@@@", flow = "sfdc" });
         var breakpoint = prefix.LastIndexOf("@@@");
         return new SecureHttpPayload(prefix.Substring(0, breakpoint), passWord.GetUTF8StrForJSON(), prefix.Substring(breakpoint + 3));
         }

      /// <summary>
      /// Form body for the OAuth SAML assertion grant, adding the SAML 2.0 browser SSO assertion
      /// type and the proxy's base64 assertion through encodeParameter.
      /// </summary>
      private SecureHttpPayload CreateSAMLOAuthPayload()
         {
         StringBuilder p = new StringBuilder("grant_type=assertion");
         p.Append(EnttTelemetry.encodeParameter("assertion_type", "urn:oasis:names:tc:SAML:2.0:profiles:SSO:browser"));
         p.Append(EnttTelemetry.encodeParameter("assertion", ProxyResult.samlresponse));
         return new SecureHttpPayload(p.ToString());
         }

      /// <summary>
      /// Form body for the OAuth 2.0 JWT bearer grant, with the proxy's JWT as the assertion.
      /// </summary>
      private SecureHttpPayload CreateJWTOAuthPayload()
         {
         StringBuilder p = new StringBuilder(EnttTelemetry.encodeParameter("grant_type", "urn:ietf:params:oauth:grant-type:jwt-bearer"));
         p.Append(EnttTelemetry.encodeParameter("assertion", ProxyResult.jwtresponse));
         return new SecureHttpPayload(p.ToString());
         }

      private SecureHttpPayload CreateLogoutPayload()
         {
         return new SecureHttpPayload(EnttTelemetry.encodeParameter("token", Token.GetStringInsecure()));
         }

      /// <summary>
      /// Returns true only for a 200 OK reply and puts the body in retResponse whenever one could
      /// be read, including error bodies from a WebException. retResponse stays null when server is
      /// empty or a non-web exception occurs, and becomes an empty string when a WebException
      /// carries no readable response; TryToGetToken relies on that difference.
      /// </summary>
      private bool HttpPost(string server, string contentType, SecureHttpPayload parameters, out string retResponse)
         {
         retResponse = null;
         SdWebResponse response = null;
         if (String.IsNullOrEmpty(server))
            {
            return false;
            }
         try
            {
             // The payload is disposed once GetHttpResponse returns, so each SecureHttpPayload
             // serves a single request.
             using (parameters)
               {
               response = Alvovio.Help.SdWebRequest.GetHttpResponse(server, (SdWebRequest request) =>
                  {
                  request.Method = "POST";
                  request.ContentType = contentType;
                  // ContentLength must equal exactly what WriteTo writes, which is why both skip
                  // the same final byte of memory blocks.
                  request.ContentLength = parameters.ContentLength;
                  request.KeepAlive = true;
                  using (Stream stream = request.GetRequestStream())
                     {
                     parameters.WriteTo(stream);
                     }
                  });
               }
            using (response)
               {
               using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                  {
                  retResponse = reader.ReadToEnd();
                  }
               ResponseTimestamp = response.GetResponseHeader("Date");
               return response.StatusCode == HttpStatusCode.OK;
               }
            }
         catch (WebException e)
            {
            _Exception = e;
            try
               {
               using (StreamReader reader = new StreamReader(e.Response.GetResponseStream()))
                  {
                  retResponse = reader.ReadToEnd();
                  }
               }
            catch
               {
               retResponse = "";
               }
            }
         catch (Exception e)
            {
            _Exception = e;
            }
         return false;
         }

      // This both stores arbitrary payloads without converting them to strings and
      // concatenates them into a single Byte[] when the Content Length is determined.
      private class SecureHttpPayload: IDisposable
         {
         /// <summary>
         /// After construction each element is either a byte array or an UnmanagedMemoryBlock; null
         /// means no parts, and Dispose also sets it to null, so later writes send nothing.
         /// </summary>
         object[] _Parts = null;

         /// <summary>
         /// A null parts array leaves _Parts null and gives a zero-length body; a null element
         /// throws in Translate.
         /// </summary>
         public SecureHttpPayload(params object[] parts)
            {
            if (parts != null)
               {
               _Parts = new object[parts.Length];
               for (int i = 0; i < parts.Length; i++)
                  {
                  _Parts[i] = Translate(parts[i]);
                  }
               }
            }

         /// <summary>
         /// Byte arrays and memory blocks pass through unchanged; any other value, such as a
         /// string, becomes the UTF-8 bytes of its ToString.
         /// </summary>
         private static object Translate(object part)
            {
            if ((part is UnmanagedMemoryBlock) || (part is Byte[]))
               {
               return part;
               }
            else
               {
               return Encoding.UTF8.GetBytes(part.ToString());
               }
            }

         /// <summary>
         /// Disposes every part that implements IDisposable; byte arrays do not, and are simply
         /// dropped with the array.
         /// </summary>
         public void Dispose()
            {
            if (_Parts != null)
               {
               foreach (object o in _Parts)
                  {
                  IDisposable disp = o as IDisposable;
                  if (disp != null)
                     {
                     disp.Dispose();
                     }
                  }
               }
            _Parts = null;
            }

         /// <summary>
         /// Copies block contents one byte at a time with Marshal.ReadByte, stopping before the
         /// last byte.
         /// </summary>
         public void WriteTo(Stream stream)
            {
            if (_Parts != null)
               {
               foreach (object o in _Parts)
                  {
                  Byte[] bytes = o as Byte[];
                  if (bytes != null)
                     {
                     stream.Write(bytes, 0, bytes.Length);
                     }
                  else
                     {
                     UnmanagedMemoryBlock block = o as UnmanagedMemoryBlock;
                     if (block != null)
                        {
                        // Prevent the terminating NUL from appearing in the payload.
                        for (int i = 0; i < block.Length - 1; i++)
                           {
                           stream.WriteByte(System.Runtime.InteropServices.Marshal.ReadByte(block.PtrAt((long)i)));
                           }
                        }
                     }
                  }
               }
            }

         /// <summary>
         /// Sums the bytes WriteTo will emit: for a 20-byte prefix, a 9-byte block (8 bytes plus
         /// NUL) and a 17-byte suffix, the length is 20 + 8 + 17 = 45. Math.Max keeps an empty
         /// block from subtracting one.
         /// </summary>
         public int ContentLength
            {
            get
               {
               int fullLength = 0;
               if (_Parts != null)
                  {
                  foreach (object o in _Parts)
                     {
                     Byte[] bytes = o as Byte[];
                     if (bytes != null)
                        {
                        fullLength += bytes.Length;
                        }
                     else
                        {
                        UnmanagedMemoryBlock block = o as UnmanagedMemoryBlock;
                        if (block != null)
                           {
                           // Prevent the terminating NUL from appearing in the payload.
                           fullLength += Math.Max(0, block.Length - 1);
                           }
                        }
                     }
                  }
               return fullLength;
               }
            }
         }

      /// <summary>
      /// Only aud is read, as the base of the token endpoint URL.
      /// </summary>
      private class JWTData
         {
         public String iss { get; set; }
         public String sub { get; set; }
         public String aud { get; set; }
         public String exp { get; set; }
         }
      }

   /// <summary>
   /// Token endpoint reply; only access_token is read, and it is copied into an SdSecureString.
   /// </summary>
   class OAuthResult
      {
      public string id { get; set; }
      public string token_type { get; set; }
      public string instance_url { get; set; }
      public string access_token { get; set; }
      }
   }
