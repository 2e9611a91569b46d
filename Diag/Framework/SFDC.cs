/*
 * Wraps an authenticated OAuth session to the support-case web services and exposes case,
 * entitlement, product-version and note operations. Authenticate or AuthenticateSSO must succeed
 * first. Each public lookup or update then runs its private Do* worker through
 * DoAndRetryOnSessionTimeout, which repeats the work after a SecurityException if OnSessionTimeout
 * restores the session. FillCaseDetails enriches case results by resolving account and product
 * records through per-session caches, which keep both hits and misses. Long lookups take a
 * BackgroundWorker, check it for cancellation between steps and report percentage progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sfdc;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    using Product = Alvovio.Diag.Framework.Sfdc.Product;

    /// <summary>
    /// Maintains the state of a connection to SFDC
    /// </summary>
    /// <remarks>
    /// The connection uses OAuth as its basis since that is what is specified in the SFDC API documentation.
    /// However, it does additional stuff in creating a proxy token and setting it inside the request as is
    /// relevant to symsort's custom implementation.
    /// </remarks>
    public class SfdcSession : IDisposable
    {
        #region Interfaces
        /// <summary>
        /// Called when work fails with a SecurityException: returning true retries the work, and
        /// returning false cancels it.
        /// </summary>
        public delegate bool SessionTimeoutHandler();
        private delegate T WorkFn<T>();

        public SessionTimeoutHandler OnSessionTimeout { get; set; }

        /// <summary>
        /// Loops until do_work returns normally. With no handler the SecurityException propagates,
        /// and a false from the handler becomes an OperationCanceledException. A true runs do_work
        /// again, for as long as the handler keeps returning true. Other exceptions pass straight
        /// through.
        /// </summary>
        private T DoAndRetryOnSessionTimeout<T>(WorkFn<T> do_work)
        {
            // The session could have been fully timed out. In this case the OnSessionTimeout handler
            // presumably fixes and try again
            T result;
            for (;;)
            {
                try
                {
                    result = do_work();
                }
                catch (SecurityException)
                {
                    if (OnSessionTimeout == null)
                        throw;
                    if (!OnSessionTimeout())
                        throw new OperationCanceledException();
                    else
                        continue;
                }
                break;
            }
            return result;
        }
        #endregion
        internal static UrlEndpoint Servers
        {
            get { return UrlEndpoint.GetUrlEndpoint(); }
        }

        /// <summary>
        /// Owned by this session: a successful authentication replaces and disposes it, and Dispose
        /// releases it. Every worker reads its token or proxy result.
        /// </summary>
        private OAuth _OAuth = null;

        /// <summary>
        /// A second call returns at once because the field is already null. Clearing
        /// IsAuthenticated makes later read workers throw in AssertAuthenticated.
        /// </summary>
        public void Dispose()
        {
            if (_OAuth == null)
                return;
            _OAuth.Dispose();
            _OAuth = null;
            IsAuthenticated = false;
        }

        public bool IsAuthenticated { get; private set; }

        public enum AuthError
        {
            Success,
            NoResponse,
            BadCredentials,
            NotAPortalUser,
            SystemError,
            Failed,
            NotSelected,
            // Names the wizard pages use: aliases of the results above, and two page states
            // (no result yet, file-transfer route chosen).
            Passed = Success, NoPortalAccount = NotAPortalUser, Timeout = NoResponse, Other = Failed,
            /// <summary>
            /// NotSet takes 100, past the seven results numbered 0 to 6, and MftVisible follows as
            /// 101.
            /// </summary>
            NotLoggedIn = BadCredentials, NotSet = 100, MftVisible
        }

        /// <summary>
        /// An empty username or password returns BadCredentials without contacting the service. On
        /// success the new OAuth replaces and disposes any previous one. On failure the finally
        /// block disposes the new one, and the earlier session and IsAuthenticated stay as they
        /// were.
        /// </summary>
        public AuthError Authenticate(string username, WinApi.SdSecureString password, SdAction midauth_callback = null)
        {
            if (string.IsNullOrEmpty(username) || SdSecureStringBase.IsNullOrEmpty(password))
                return AuthError.BadCredentials;

            OAuth oauth = new OAuth();
            try
            {
                var err = oauth.TryToGetToken(username, password, midauth_callback);

                if (err == AuthError.Success)
                {
                    IsAuthenticated = true;
                    if (_OAuth != null)
                        _OAuth.Dispose();
                    _OAuth = oauth;
                    // Clearing the local hands ownership to the field, so the finally block does
                    // not dispose the token now in use.
                    oauth = null;
                }

                return err;
            }
            finally
            {
                if (oauth != null)
                    oauth.Dispose();
            }
        }

        /// <summary>
        /// Uses the same ownership handoff as Authenticate, but any empty argument yields Failed
        /// rather than BadCredentials, and the outcome is written to the debug log.
        /// </summary>
        public AuthError AuthenticateSSO(string uid, string email, string assertion, string jwt)
        {
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(assertion) || string.IsNullOrEmpty(jwt))
            {
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Null argument");
                return AuthError.Failed;
            }

            OAuth oauth = new OAuth();
            try
            {
                var err = oauth.TryToGetToken(uid, email, assertion, jwt);

                if (err == AuthError.Success)
                {
                    DebugLog.Current.Write(DebugLog.EntryType.Debug, "Got OAuth token");
                    IsAuthenticated = true;
                    if (_OAuth != null)
                        _OAuth.Dispose();
                    _OAuth = oauth;
                    oauth = null;
                }
                else
                    DebugLog.Current.Write(DebugLog.EntryType.Debug, "OAuth token call failed with error: " + err);
                return err;
            }
            finally
            {
                if (oauth != null)
                    oauth.Dispose();
            }
        }

        /// <summary>
        /// Called by the read workers; the note, evidence and case-creation workers do not call it.
        /// </summary>
        private void AssertAuthenticated()
        {
            if (!IsAuthenticated)
                throw new InvalidOperationException("SFDC session is not authenticated");
        }

        /// <summary>
        /// Tells the user, in the upload note, how long the attachment may take to appear.
        /// </summary>
        public const int AttachmentLagTimeMinutes = 40;

        /// <summary>
        /// Matches cases by the user's account uid only; GetOpenCases also matches on email.
        /// </summary>
        public IEnumerable<SfdcCase> GetCases()
        {
            return DoAndRetryOnSessionTimeout(DoGetCases);
        }
        /// <summary>
        /// Returns null both when the lookup finds nothing and when it throws any other error, so
        /// callers cannot tell the two apart. SecurityException is rethrown, so the timeout retry
        /// in GetCases can run.
        /// </summary>
        private IEnumerable<SfdcCase> DoGetCases()
        {
            AssertAuthenticated();

            var result = new List<SfdcCase>();

            CaseGetService svc = null;
            try
            {
                // The service request is built from the current token on every attempt. A token
                // that the timeout handler replaces by re-authenticating is therefore used on the
                // retry.
                svc = new CaseGetService(new WshServiceRequest(_OAuth.Token));
                if (svc.GetCaseBySymAccountUid_OR_ContactEmail(_OAuth.ProxyResult.authenticatedUser.uid, null, CaseGetService.CaseStatus.Open))
                {
                    foreach (var kase in svc.Items)
                    {
                        result.Add(FillCaseDetails(kase));
                    }

                    // Pings the number of cases found. The failure paths below ping 0, plus the
                    // exception message when one was caught.
                    svc.Ping(result.Count);
                    return result;
                }
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                if (null != svc)
                    svc.Ping(0, e.Message);

                return null;
            }

            // Reached when the lookup returns false: the ping records zero, and the caller gets
            // null as it does on error.
            if (null != svc)
                svc.Ping(0);
            return null;
        }

        public SfdcCase GetCase(string casenumber)
        {
            return DoAndRetryOnSessionTimeout(() => DoGetCase(casenumber));
        }
        /// <summary>
        /// Returns null when the number has no digits or the lookup finds nothing; otherwise the
        /// first returned item is enriched.
        /// </summary>
        private SfdcCase DoGetCase(string casenumber)
        {
            AssertAuthenticated();

            casenumber = SanitizeCaseNumber(casenumber);
            if (null == casenumber)
                return null;

            var svc = new CaseGetService(new WshServiceRequest(_OAuth.Token));
            if (!svc.GetByCaseNumber(casenumber))
                return null;

            return FillCaseDetails(svc.Items[0]);
        }
        /// <summary>
        /// Keeps only ASCII digits and left-pads them with zeros to eight characters, so "Case
        /// #1234" becomes "00001234". Nine or more digits pass through unchanged, and input with no
        /// digits yields null.
        /// </summary>
        private string SanitizeCaseNumber(string raw_casenumber)
        {
            var sb = new StringBuilder();
            foreach (char c in raw_casenumber)
                if ('0' <= c && c <= '9')
                    sb.Append(c);
            if (sb.Length <= 0)
                return null;

            string result = sb.ToString();
            while (result.Length < 8)
                result = "0" + result;
            return result;
        }

        /// <summary>
        /// Per-session caches keyed by record id, each constructed with 100. DoGetFromCache stores
        /// misses as default values too, so a failed id is not fetched again while its entry stays
        /// in the table.
        /// </summary>
        private CacheTable<string, Account> Accounts = new CacheTable<string, Account>(100);
        private CacheTable<string, Contact> Contacts = new CacheTable<string, Contact>(100);
        private CacheTable<string, Entitlement> Entitlements = new CacheTable<string, Entitlement>(100);
        private CacheTable<string, Product> Products = new CacheTable<string, Product>(100);
        private CacheTable<string, ProductVersion> ProductVersions = new CacheTable<string, ProductVersion>(100);



        // Unfortunately we cannot use advanced techniques (such as iterator pattern) to cancel
        // in the middle of a list, so BackgroundWorker has to report progress in its degraded form
        public KeyValuePair<IEnumerable<SfdcCase>, SfdcApiResultPing> GetOpenCases(BackgroundWorker bw)
        {
            return DoAndRetryOnSessionTimeout(() => DoGetOpenCases(bw));
        }
        /// <summary>
        /// Unlike DoGetCases, this lets cancellation and unexpected errors propagate; unexpected
        /// errors are first shown to the user and then rethrown. A false lookup yields a null list
        /// paired with a zero-count ping.
        /// </summary>
        private KeyValuePair<IEnumerable<SfdcCase>, SfdcApiResultPing> DoGetOpenCases(BackgroundWorker bw)
        {
            AssertAuthenticated();

            var result = new List<SfdcCase>();
            CaseGetService svc = null;
            try
            {
                svc = new CaseGetService(new WshServiceRequest(_OAuth.Token));

                // Cancellation is checked before the network call, before each case and before
                // returning.
                bw.CheckForCancel();
                if (svc.GetCaseBySymAccountUid_OR_ContactEmail(_OAuth.ProxyResult.authenticatedUser.uid, _OAuth.ProxyResult.authenticatedUser.email, CaseGetService.CaseStatus.Open))
                {
                    int total = svc.Items.Count;
                    int count = 0;
                    foreach (var kase in svc.Items)
                    {
                        bw.CheckForCancel();
                        // The query already asks for open cases, and items whose status reads
                        // "Closed" are dropped here as well.
                        if ("Closed" != kase.Status)
                            result.Add(FillCaseDetails(kase));
                        // Count advances in hundreds so that the division gives a rounded
                        // percentage. With 3 cases this gives (100 + 1) / 3 = 33, then 201 / 3 =
                        // 67, then 301 / 3 = 100.
                        count += 100;
                        bw.ReportProgress((count + total / 2) / total);
                    }

                    bw.CheckForCancel();
                    return new KeyValuePair<IEnumerable<SfdcCase>, SfdcApiResultPing>(result,
                            new SfdcApiResultPing(svc, result.Count));
                }
            }
            catch (SecurityException sx)
            {
                sx.ToString();
                throw;
            }
            catch (OperationCanceledException ovx)
            {
                ovx.ToString();
                throw;
            }
            catch (Exception e)
            {
                e.ReportToUser("Exception while listing open cases", true);
                throw;
            }

            bw.CheckForCancel();
            return new KeyValuePair<IEnumerable<SfdcCase>, SfdcApiResultPing>(null,
                    new SfdcApiResultPing(svc, 0));
        }


        public IEnumerable<ProductVersion> GetVersionsForProduct(Product prod, BackgroundWorker bw)
        {
            return DoAndRetryOnSessionTimeout(() => DoGetVersionsForProduct(prod, bw));
        }

        /// <summary>
        /// Returns true only for a date strictly before today in yyyy-MM-dd form. Empty or
        /// unparsable dates count as not past, so versions carrying them are kept.
        /// </summary>
        private static bool IsPast(string date)
        {
            if (string.IsNullOrEmpty(date))
                return false;
            DateTime outdate;

            // A null format provider makes parsing use the current culture.
            if (DateTime.TryParseExact(date, "yyyy-MM-dd", null, DateTimeStyles.None, out outdate))
                return outdate < DateTime.Now.Date;
            return false;
        }

        private IEnumerable<ProductVersion> DoGetVersionsForProduct(Product prod, BackgroundWorker bw)
        {
            AssertAuthenticated();
            var svc = new ProductVersionService(new WshServiceRequest(_OAuth.Token));

            bw.CheckForCancel();
            if (!svc.GetProductVersionsByProductName(prod.Name))
            {
                bw.CheckForCancel();
                return new ProductVersion[0];
            }

            // Drops versions whose EOPS__c date has passed. A failed lookup returns an empty
            // array, never null.
            return svc.Items.FindAll(version => !IsPast(version.EOPS__c));
        }
        public IEnumerable<EntitlementWithProducts> GetAllEntitlements(BackgroundWorker bw)
        {
            return DoAndRetryOnSessionTimeout(() => DoGetAllEntitlements(bw));
        }
        /// <summary>
        /// Swallows exceptions other than SecurityException and cancellation and returns an empty
        /// array. The cloud entitlement is appended after the ping, so the pinged count leaves it
        /// out. When the account has no regular entitlements it can still be the only result.
        /// </summary>
        private IEnumerable<EntitlementWithProducts> DoGetAllEntitlements(BackgroundWorker bw)
        {
            AssertAuthenticated();

            EntitlementGetService svc = null;
            try
            {
                svc = new EntitlementGetService(new WshServiceRequest(_OAuth.Token))
                {
                    UseLogService = true
                };

                bw.CheckForCancel();
                if (svc.GetEntitlementsBySymAccountUid(_OAuth.ProxyResult.authenticatedUser.uid))
                {
                    // Total count of all products
                    int total = 0;
                    svc.ItemsWithProducts.ForEach(e => total += e.ProductDetails.Count);

                    bw.CheckForCancel();
                    // Remove duplicate products
                    foreach (var e in svc.ItemsWithProducts)
                        e.RemoveDuplicateProducts();

                    svc.Ping(svc.ItemsWithProducts.Count);

                    bw.CheckForCancel();
                    EntitlementWithProducts cloudEntitlement = CreateCloudEntitlement(bw);
                    if (cloudEntitlement != null)
                        svc.ItemsWithProducts.Add(cloudEntitlement);

                    // Returns the service's own list, with the cloud entitlement appended when one
                    // was built.
                    return svc.ItemsWithProducts;
                }

                bw.CheckForCancel();
                svc.Ping(0);
                EntitlementWithProducts cloudOnlyEntitlement = CreateCloudEntitlement(bw);
                if (cloudOnlyEntitlement != null)
                    return new EntitlementWithProducts[] { cloudOnlyEntitlement };
                return new EntitlementWithProducts[0];
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Pings the failure with the exception message and returns an empty array.
                if (null != svc)
                    svc.Ping(0, e.Message);
                return new EntitlementWithProducts[0];
            }
        }

        /// <summary>
        /// Returns the AccountId of the first contact that has one, or null if none does or the
        /// lookup throws. The finally block checks cancellation on every exit, so a cancel request
        /// raises OperationCanceledException even after a result was found.
        /// </summary>
        private string GetContactAccountId(BackgroundWorker bw)
        {
            ContactGetService svc = null;
            try
            {
                svc = new ContactGetService(new WshServiceRequest(_OAuth.Token));

                if (svc.GetContactBySymAccountUid(_OAuth.ProxyResult.authenticatedUser.uid))
                {
                    foreach (Contact contact in svc.Items)
                    {
                        if (!string.IsNullOrEmpty(contact.AccountId))
                            return contact.AccountId;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                if (null != svc)
                    svc.Ping(0, e.Message);

                return null;
            }
            finally
            {
                bw.CheckForCancel();
            }
        }

        /// <summary>
        /// Returns the first active product with a non-empty Id among those matching the name, and
        /// null on errors. It has the same cancel check on exit as GetContactAccountId, and it
        /// differs from the id-based overload below only by the worker parameter.
        /// </summary>
        private Product GetProduct(string productname, BackgroundWorker bw)
        {
            ProductService svc = null;
            try
            {
                svc = new ProductService(new WshServiceRequest(_OAuth.Token));

                if (svc.GetSupportProductsByName(productname))
                {
                    foreach (Product product in svc.Items)
                    {
                        if (!product.InActive__c && !string.IsNullOrEmpty(product.Id))
                            return product;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                if (null != svc)
                    svc.Ping(0, e.Message);

                return null;
            }
            finally
            {
                bw.CheckForCancel();
            }
        }

        /// <summary>
        /// Looked up by CreateCloudEntitlement, one query per name.
        /// </summary>
        private static string[] _CloudProducts = { "Endpoint Protection.cloud", "Endpoint Protection Small Business Edition (Cloud)" };

        //
        // Only entitlements are implemented for cloud
        //
        private EntitlementWithProducts CreateCloudEntitlement(BackgroundWorker bw)
        {
            // Without an account id the entitlement would have no owner, so nothing is built.
            string accountId = GetContactAccountId(bw);
            if (string.IsNullOrEmpty(accountId))
                return null;

            EntitlementWithProducts cloudEntitlement = new EntitlementWithProducts()
            {
                AccountId = accountId,
                EntitlementDescription = "Enterprise .cloud Security Products",
                Name = "Enterprise .cloud Security Products",
                Type = "Basic",
                ProductDetails = new List<Product>()
            };
            foreach (string productName in _CloudProducts)
            {
                Product product = GetProduct(productName, bw);
                if (product != null)
                    cloudEntitlement.ProductDetails.Add(product);
            }

            // Returns null when neither cloud product was found, so callers never get an
            // entitlement with an empty product list.
            if (cloudEntitlement.ProductDetails.Count > 0)
                return cloudEntitlement;
            else
                return null;
        }

        /// <summary>
        /// Callers such as FillCaseDetails already run inside a retry wrapper, so this inner loop
        /// handles a timeout here first.
        /// </summary>
        private T GetFromCache<T>(string id, CacheTable<string, T> table, IWshGetByIdService<T> service)
        {
            return DoAndRetryOnSessionTimeout(() => DoGetFromCache<T>(id, table, service));
        }
        /// <summary>
        /// A null or empty id returns default without a lookup. A cached entry is returned as is,
        /// including a default stored after an earlier miss. Otherwise the first fetched item is
        /// stored and returned. No item, or an ordinary exception, stores default, while
        /// cancellation and SecurityException propagate and leave the table unchanged.
        /// </summary>
        private T DoGetFromCache<T>(string id, CacheTable<string, T> table, IWshGetByIdService<T> service)
        {
            if (!string.IsNullOrEmpty(id))
            {
                T cachedresult;
                if (table.TryLookup(id, out cachedresult))
                    return cachedresult;

                try
                {
                    if (service.GetById(id) && service.Items.Count >= 1)
                    {
                        return (table[id] = service.Items[0]);
                    }
                    table[id] = default(T);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (SecurityException)
                {
                    throw;
                }
                catch
                {
                    table[id] = default(T);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Each helper builds a new service from the current token; only the fetched record is
        /// cached.
        /// </summary>
        private Account GetAccount(string id)
        {
            return GetFromCache(id, Accounts, new AccountGetService(new WshServiceRequest(_OAuth.Token)));
        }
        private Contact GetContact(string id)
        {
            return GetFromCache(id, Contacts, new ContactGetService(new WshServiceRequest(_OAuth.Token)));
        }
        private Entitlement GetEntitlement(string id)
        {
            return GetFromCache(id, Entitlements, new EntitlementGetService(new WshServiceRequest(_OAuth.Token))
            {
                UseLogService = true
            });
        }
        private Product GetProduct(string id)
        {
            return GetFromCache(id, Products, new ProductService(new WshServiceRequest(_OAuth.Token)));
        }
        private ProductVersion GetProductVersion(string id)
        {
            return GetFromCache(id, ProductVersions, new ProductVersionService(new WshServiceRequest(_OAuth.Token)));
        }
        /// <summary>
        /// The table is created on each call with size 1, so results are not reused between calls.
        /// </summary>
        private Case GetCaseById(string id)
        {
            var cache = new CacheTable<string, Case>(1);
            return GetFromCache(id, cache, new CaseGetService(new WshServiceRequest(_OAuth.Token)));
        }

        /// <summary>
        /// Resolves only Account and Product, through the caches. The version comes straight from
        /// the case's related record, and Contact and Entitlement stay null. A missing account or
        /// product leaves that property at its default.
        /// </summary>
        private SfdcCase FillCaseDetails(Case caseskeleton)
        {
            return new SfdcCase
            {
                Case = caseskeleton,
                Account = GetAccount(caseskeleton.AccountId),
                Product = GetProduct(caseskeleton.Product_ESS__c),
                ProductVersion = caseskeleton.Product_Version_ESS__r
            };
        }

        /// <summary>
        /// Fills in missing product families by fetching each product by id. If the fetch yields no
        /// product, the resulting exception is swallowed and the family stays empty. Progress uses
        /// the same hundreds-based rounding as DoGetOpenCases, and count is carried by ref so one
        /// percentage can span several entitlements.
        /// </summary>
        private EntitlementWithProducts FillEntitlementDetails(EntitlementWithProducts e,
            BackgroundWorker bw, int total, ref int count)
        {
            if (e.ProductDetails != null)
            {
                foreach (Product p in e.ProductDetails)
                {
                    // If family information is missing, the Product details are fetched.
                    if (string.IsNullOrEmpty(p.Product_Family__c))
                    {
                        try
                        {
                            p.Product_Family__c = GetProduct(p.Id).Product_Family__c;
                        }
                        catch (SecurityException)
                        {
                            throw;
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch
                        {
                        }
                    }

                    count += 100;
                    bw.CheckForCancel();
                    bw.ReportProgress((count + total / 2) / total);
                }
            }
            return e;
        }

        /// <summary>
        /// Posts the optional user comment and a note about the uploaded evidence file to the case.
        /// </summary>
        public bool AddEvidence(string caseid, string title, string evidence_path,
            string evidence_filename, string evidence_description = "SymHelp evidence",
            string user_comment = null, string md5 = null, string sha256 = null)
        {
            return DoAndRetryOnSessionTimeout(() => DoAddEvidence(caseid, title, evidence_path,
                evidence_filename, evidence_description, user_comment, md5, sha256));
        }
        /// <summary>
        /// Posts the user comment, if any, as its own feed item first; if that fails, the evidence
        /// note is not posted. Ordinary exceptions become false, while SecurityException and
        /// cancellation reach the retry wrapper.
        /// </summary>
        private bool DoAddEvidence(string caseid, string title, string evidence_path,
            string evidence_filename, string evidence_description, string user_comment,
            string md5, string sha256)
        {
            try
            {
                var svc = new CaseFeedService(new WshServiceRequest(_OAuth.Token));

                if (!string.IsNullOrEmpty(user_comment) && !svc.Create(caseid, user_comment))
                    return false;

                // Passing null as the comment makes the note hold only the upload text and the
                // hashes.
                return svc.Create(caseid, GenerateComment(null, evidence_filename, md5, sha256));
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Builds the upload notice from two fixed lines, then MD5 and SHA256 lines only when they
        /// are supplied, then the comment after a blank line if it is non-empty. A null filename
        /// prints as empty quotes.
        /// </summary>
        private string GenerateComment(string comment, string filename, string md5, string sha256)
        {
            StringBuilder comment_builder = new StringBuilder();

            comment_builder.AppendLine("SymDiag upload succeeded, pending case attachment.");
            comment_builder.AppendLine(String.Format("The evidence file \"{0}\" should be available within " + AttachmentLagTimeMinutes + " minutes.", filename ?? ""));
            if (md5 != null)
                comment_builder.AppendLine(String.Format("MD5: {0}", md5));
            if (sha256 != null)
                comment_builder.AppendLine(String.Format("SHA256: {0}", sha256));
            if (String.IsNullOrEmpty(comment))
                return comment_builder.ToString();
            comment_builder.AppendLine();
            comment_builder.AppendLine(comment);
            return comment_builder.ToString();
        }

        /// <summary>
        /// The true flag makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Use AddNote", true)]
        public bool AddComment(string caseid, string comment)
        {
            return DoAndRetryOnSessionTimeout(() => DoAddComment(caseid, comment));
        }
        private bool DoAddComment(string caseid, string comment)
        {
            try
            {
                var svc = new CaseCommentService(new WshServiceRequest(_OAuth.Token));
                // This service takes the comment before the case id, the reverse of
                // CaseFeedService.Create.
                return svc.Create(comment, caseid);
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch { }
            return false;
        }

        public bool AddNote(string caseid, string title, string comment)
        {
            return DoAndRetryOnSessionTimeout(() => DoAddNote(caseid, title, comment));
        }
        /// <summary>
        /// Posts only the comment text as a feed item. Failures other than SecurityException and
        /// cancellation return false.
        /// </summary>
        private bool DoAddNote(string caseid, string title, string comment)
        {
            try
            {
                var svc = new CaseFeedService(new WshServiceRequest(_OAuth.Token));
                return svc.Create(caseid, comment);
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Create a new case using the supplied information
        /// </summary>
        public SfdcCase CreateCase(CaseCreate case_to_create)
        {
            return DoAndRetryOnSessionTimeout(() => DoCreateCase(case_to_create));
        }
        /// <summary>
        /// Fills a missing contact id on the caller's object before creating the case, so that
        /// object is changed even if creation fails. Returns null when no contact is found,
        /// creation fails or no case comes back.
        /// </summary>
        private SfdcCase DoCreateCase(CaseCreate case_to_create)
        {
            // If the SFDC Contact Id is not known, find one
            // It's not clear whether this is needed. Various user accounts (including symsort) have varying requirements
            if (string.IsNullOrEmpty(case_to_create.Contact_ID__c))
            {
                case_to_create.Contact_ID__c = FindContactForAccount(case_to_create.Account_ID__c);
                // If we still cannot find a contact, terminate
                if (string.IsNullOrEmpty(case_to_create.Contact_ID__c))
                    return null;
            }

            var svc = new CaseSYMSORTService(new WshServiceRequest(_OAuth.Token));
            if (!svc.Create(case_to_create, _OAuth.ProxyResult.authenticatedUser.uid))
                return null;

            if (svc.Items == null || svc.Items.Count == 0)
                return null;

            return FillCaseDetails(svc.Items[0]);
        }

        /// <summary>
        /// Tries the signed-in user's account uid first and then their email, returning the Id of
        /// the first contact either query yields; the same service object serves both queries. An
        /// ordinary error moves on to the next query, and null means neither query found a contact.
        /// </summary>
        private string FindContactForAccount(string account_id)
        {
            var svc = new ContactGetService(new WshServiceRequest(_OAuth.Token));
            try
            {
                if (svc.GetContactBySymAccountUid(_OAuth.ProxyResult.authenticatedUser.uid))
                {
                    foreach (Contact contact in svc.Items)
                        return contact.Id;
                }
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch { }

            try
            {
                if (svc.GetContactByEmailAddress(_OAuth.ProxyResult.authenticatedUser.email))
                {
                    foreach (Contact contact in svc.Items)
                        return contact.Id;
                }
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch { }

            return null;
        }
    }

    /// <summary>
    /// Holds a case with its related records; FillCaseDetails sets only Case, Account, Product and
    /// ProductVersion.
    /// </summary>
    public class SfdcCase
    {
        public Case Case { get; set; }
        public Account Account { get; set; }
        public Contact Contact { get; set; }
        public Entitlement Entitlement { get; set; }
        public Product Product { get; set; }
        public ProductVersion ProductVersion { get; set; }
    }

    // Need to override GetWebRequest to actually use TLS 1.2 in order to talk to SFDC
    internal class WSHServiceTLS12 : Sfdc.Test.WSHService
    {
        /// <summary>
        /// Creates requests through SdWebRequest rather than the base class's own request factory.
        /// </summary>
        protected override WebRequest GetWebRequest(System.Uri uri)
        {
            return Alvovio.Help.SdWebRequest.Create(uri.AbsoluteUri).AsWebRequest();
        }
    }
}
