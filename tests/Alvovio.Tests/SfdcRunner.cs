/*
 * Runs the case-service and upload calls inside a separate app domain and returns only plain
 * values to the test. SfdcRunner derives from MarshalByRefObject, so the test holds a proxy and
 * every call runs in the other domain. Arguments and results cross the domain boundary by value,
 * which is why results are strings, arrays, enums or the serializable UploadResult. One
 * SfdcSession is held at a time: each sign-in replaces it, and Init must run before any call that
 * reaches a server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sfdc;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Tests
{
    /// <summary>
    /// Upload outcome copied into fields so it can be serialized back to the calling domain; the
    /// uploader object itself stays in the runner's domain.
    /// </summary>
    [Serializable]
    public class UploadResult
    {
        /// <summary>
        /// Name of the uploader's status value as text, for example "Success" or "FailedUpload".
        /// </summary>
        public string Status;
        public string Location;
        /// <summary>
        /// Uppercase hex digest with no separators, or null when the uploader computed none; Sha256
        /// is formatted the same way.
        /// </summary>
        public string Md5;
        public string Sha256;
        /// <summary>
        /// Uploader's message text, null after a successful upload in the tests.
        /// </summary>
        public string Message;
        public bool IsLoginFailed;
    }

    /// <summary>
    /// Runs the support-case jobs through SfdcSession and SupportFtpUploader inside the AppDomain
    /// that SfdcStandIns sets up, and hands back plain values.
    /// </summary>
    public class SfdcRunner : MarshalByRefObject
    {
        /// <summary>
        /// Null until the first sign-in. Entitlements, Versions, CreateCase, Cases, OpenCases,
        /// GetCase, AddNote and AddEvidence use it without a null check, so they need a sign-in
        /// first.
        /// </summary>
        SfdcSession _Session;

        public void Init(string standInHttps)
        {
            // The stand-in's self-signed certificate for 127.0.0.1 is accepted, only in this domain.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || (cert != null && cert.Subject == "CN=127.0.0.1");
            UrlEndpoint.SetUrlEndpoint(null, force: true);
        }

        /// <summary>
        /// Each server call gets a new worker with progress reporting and cancellation enabled, so
        /// no state carries over between calls.
        /// </summary>
        static BackgroundWorker Worker()
        {
            return new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        }

        /// <summary>
        /// Disposes any earlier session before making a new one, so a failed sign-in leaves a new,
        /// unauthenticated session; the password is copied into an SdSecureString as characters.
        /// </summary>
        public SfdcSession.AuthError SignIn(string user, string password)
        {
            _Session?.Dispose();
            _Session = new SfdcSession();
            return _Session.Authenticate(user, new SdSecureString(password.ToCharArray()));
        }

        /// <summary>
        /// Same replacement as SignIn, but authenticates with the uid, email, assertion and JWT
        /// taken from the sign-in page.
        /// </summary>
        public SfdcSession.AuthError SignInSso(string uid, string email, string assertion, string jwt)
        {
            _Session?.Dispose();
            _Session = new SfdcSession();
            return _Session.AuthenticateSSO(uid, email, assertion, jwt);
        }

        /// <summary>
        /// False when no session was ever made, otherwise whatever the current session reports.
        /// </summary>
        public bool IsAuthenticated => _Session != null && _Session.IsAuthenticated;

        /// <summary>
        /// Disposes the session but leaves the field set.
        /// </summary>
        public void SignOut()
        {
            _Session?.Dispose();
        }

        /// <summary>
        /// "entitlement name: product, product" for each entitlement.
        /// </summary>
        public string[] Entitlements()
        {
            // Builds one string per entitlement by joining its product names with ", ", for
            // example "Support Essential: Endpoint Protection, Data Loss Prevention".
            return _Session.GetAllEntitlements(Worker())
                .Select(e => e.Name + ": " + string.Join(", ", e.ProductDetails.Select(p => p.Name)))
                .ToArray();
        }

        public string[] Versions(string product)
        {
            // The product is looked up by name alone; only the version names are returned.
            return _Session.GetVersionsForProduct(new Product { Name = product }, Worker()).Select(v => v.Name).ToArray();
        }

        /// <summary>
        /// Case number and Id of the new case, or null.
        /// </summary>
        public string[] CreateCase(string account, string product, string version, string entitlement, string subject)
        {
            // Every case gets the same description and severity "3"; the IDs come straight from
            // the caller.
            var kase = _Session.CreateCase(new CaseCreate
            {
                Account_ID__c = account,
                Product_ID__c = product,
                Product_Version_ID__c = version,
                Entitlement_ID__c = entitlement,
                Subject__c = subject,
                Description__c = "Created by the tests",
                Severity__c = "3",
            });
            // The array is number, Id, account name, product name and version name; a missing
            // related record gives a null entry instead of an exception.
            return kase == null ? null : new[] { kase.Case.CaseNumber, kase.Case.Id, kase.Account?.Name, kase.Product?.Name, kase.ProductVersion?.Name };
        }

        public string[] Cases()
        {
            // A null result from the session is treated as an empty list, so the caller always
            // gets an array of case numbers.
            return (_Session.GetCases() ?? Enumerable.Empty<SfdcCase>()).Select(c => c.Case.CaseNumber).ToArray();
        }

        public string[] OpenCases()
        {
            // The open cases come in the Key of the returned pair; a null Key gives an empty
            // array.
            var result = _Session.GetOpenCases(Worker());
            return (result.Key ?? Enumerable.Empty<SfdcCase>()).Select(c => c.Case.CaseNumber).ToArray();
        }

        /// <summary>
        /// Subject and number of notes of the case, or null.
        /// </summary>
        public string[] GetCase(string number)
        {
            var kase = _Session.GetCase(number);
            // Returns subject, note count and Id; the count is null when the case carries no
            // comment collection.
            return kase == null ? null : new[] { kase.Case.Subject, kase.Case.CaseComments?.totalSize, kase.Case.Id };
        }

        public bool AddNote(string caseId, string text)
        {
            return _Session.AddNote(caseId, "Note", text);
        }

        public bool AddEvidence(string caseId, string location, string md5, string sha256)
        {
            var name = location.Substring(location.LastIndexOf('/') + 1);
            return _Session.AddEvidence(caseId, "evidence", location, name, "evidence", null, md5, sha256);
        }

        public UploadResult Upload(string file, string caseNumber, string user, string password)
        {
            var uploader = new SupportFtpUploader(Worker()) { IsEvidenceUpload = true };
            // A null user gives a null credential, so the uploader proceeds without a user and
            // password of its own.
            var status = uploader.UploadFileToSupport(file, user == null ? null : new NetworkCredential(user, password), caseNumber, false);
            return new UploadResult
            {
                Status = status.ToString(),
                Location = uploader.Location,
                Md5 = uploader.HashMD5 == null ? null : BitConverter.ToString(uploader.HashMD5).Replace("-", ""),
                Sha256 = uploader.HashSHA256 == null ? null : BitConverter.ToString(uploader.HashSHA256).Replace("-", ""),
                Message = uploader.Message,
                IsLoginFailed = uploader.IsLoginFailed,
            };
        }
    }
}
