/*
 * Drives the SFDC login and upload window. The pages are stacked views keyed by the Page enum,
 * each with its own ISfdcSessionViewModel, and only the current page is visible. Init must run
 * after construction: it fills the page dictionaries, sets each page's Parent and reapplies
 * CurrentPage to show the first page. The single SfdcSession is created by ResetSfdcSession and
 * disposed on cancel, logout or window close, after each page's OnSessionClosed has run.
 * Scanned-product data is read lazily from the report database and cached for the life of the view
 * model.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Alvovio.Diag.Database;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using WinApi = Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.SaaUpload;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.UI;


namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Manages SFDC login and upload pages.
    /// </summary>
    [Localize]
    [DesignerCategory("Code")]
    public class SfdcUploadVM : UserControlViewModel<SfdcUpload>
    {
        #region Constructor

        internal SfdcUploadVM(SfdcUpload view)
            : base(view)
        {
            // Relays login-page changes so that bindings on this view model refresh.
            view.LoginPage.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                // Either name raises both properties, because both read login-page state and are
                // true only on the Login page.
                case "IsLoggedOut":
                case "IsLoggingIn":
                    OnPropertyChanged("IsLoggedOut");
                    OnPropertyChanged("IsLoggingIn");
                    break;
            }
        }

        #endregion

        #region Init

        private UiType _Mode;
        private SdAction CloseWindow;
        internal string SavePath;
        internal bool AlreadySaved;
        internal CustomerInfo CustomerInfo;
        internal SfdcSession SfdcSession;

        public void Init(string filepath, CustomerInfo info, bool already_saved, SdAction close_window_action)
        {
            SavePath = filepath;
            AlreadySaved = already_saved;
            // With no info passed, the customer info is read from the report database. Any
            // exception during that lookup falls back to a new, empty CustomerInfo.
            if (info == null)
            {
                try
                {
                    using(var db = App.Current.Sdb.OpenDb())
                    {
                        CustomerInfo = CustomerInfo.Lookup(db);
                    }
                }
                catch
                {
                    CustomerInfo = new CustomerInfo();
                }
            }
            else
                CustomerInfo = info;

            // Each page whose content DataContext is an ISfdcSessionViewModel is registered under
            // its PageId in both dictionaries; a later page with the same PageId replaces an
            // earlier one. The UserControl's own DataContext then becomes this view model, while
            // its inner content keeps the page view model.
            foreach(var child in View.Pages.Children)
            {
                var user_control = child as UserControl;
                if(user_control != null)
                {
                    var page = user_control.Content as FrameworkElement;
                    var vm = page.DataContext as ISfdcSessionViewModel;
                    if(vm != null)
                    {
                        vm.Parent = this;
                        _Pages[vm.PageId] = vm;
                        _PageViews[vm.PageId] = user_control;
                    }
                    user_control.DataContext = this;
                }
            }
            
            CloseWindow = close_window_action;
            // Reassigns the current value, which is Login by default as the first enum member, so
            // the setter now hides every registered view except that page.
            CurrentPage = _CurrentPage;
        } //Init

        public  UiType  Mode
        {
            get { return _Mode; }
            set
            {
                _Mode = value;
                OnPropertyChanged("Mode");
            }
        }

        public enum UiType
        {
            Window,
            ScanOverlay,
        }

        /// <summary>
        /// Flag values combine, so Both equals 3 (SymAccount 1 | MFT 2). IsSFDC and IsMFT test the
        /// individual bits.
        /// </summary>
        [Flags]
        public enum SessionType
        {
            None = 0,
            SymAccount = 1 << 0,
            MFT = 1 << 1,
            Both = SymAccount | MFT,
        }

        #endregion Init

        #region Pages

        private Page _CurrentPage;
        /// <summary>
        /// Both dictionaries are filled only in Init. Before Init, ActionButtons returns null and
        /// the CurrentPage setter changes no visibility.
        /// </summary>
        private Dictionary<Page, ISfdcSessionViewModel> _Pages = new Dictionary<Page, ISfdcSessionViewModel>();
        private Dictionary<Page, UIElement> _PageViews = new Dictionary<Page, UIElement>();

        #region View-binding properties

        internal SessionType LoginType { get; set; }
        internal Set<CaseNumberInfo> MftCases { get; set; }

        [DependsOnAttribute("CurrentPage")]
        public bool IsLoggingIn
        {
            get
            {
                return CurrentPage == Page.Login && View.LoginPage.ViewModel.IsLoggingIn;
            }
        }
        [DependsOnAttribute("CurrentPage")]
        public bool IsLoggedOut
        {
            get
            {
                return CurrentPage == Page.Login && View.LoginPage.ViewModel.IsLoggedOut;
            }
        }
        /// <summary>
        /// Cancel is offered on every page except ConfirmUpload.
        /// </summary>
        internal bool IsCancelShown { get { return CurrentPage != Page.ConfirmUpload; } }

        internal bool DeleteSdbzOnSuccess { get; set; }

        #endregion

        public enum Page
        {
            Login,
            SSO,
            Choice,
            Cases,
            NoCases,
            CaseByNumber,
            Entitlements,
            NoEntitlements,
            CreateCase,
            ConfirmCase,
            Upload,
            ConfirmUpload,
            FtpFailedGuidance,
        }

        public  Page    CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                _CurrentPage = value;
                // The pages lie on top of each other; only the current one is shown.
                foreach (var page in _PageViews)
                    page.Value.Visibility = page.Key == value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("CurrentPage");
            }
        }

        [DependsOnAttribute("CurrentPage")]
        public  IEnumerable<ButtonItem> ActionButtons
        {
            get
            {
                ISfdcSessionViewModel page_vm;
                // Returns null when the current page has no registered view model, for example
                // before Init.
                if(_Pages.TryGetValue(_CurrentPage, out page_vm) && page_vm != null)
                {
                    return page_vm.ActionButtons;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion Pages

        #region Product Family

        Dictionary<string, ISfdcProduct> SfdcFamilies = new Dictionary<string, ISfdcProduct>();
        List<LtString> _ProductFamilies = new List<LtString>();

        public  List<LtString>  ProductFamilies
        {
            get
            {
                // Built on first access. It adds three fixed "any" entries, then one entry per
                // distinct SfdcFamilyLTID among plugins that implement ISfdcProduct. The Set
                // removes duplicate IDs, while SfdcFamilies keeps the last plugin seen for each
                // ID.
                if(_ProductFamilies.Count <= 0)
                {
                    // Any combo box entry ending in "Product" will auto-generate problem title info
                    _ProductFamilies.Add(new LtString(Strings.AnyScannedProduct_LT));
                    _ProductFamilies.Add(new LtString(Strings.AnyScannedProductFamily_LT));
                    _ProductFamilies.Add(new LtString(Strings.AnyProduct_LT));
                    var list = new Set<string>();
                    foreach(var product in Alvovio.Help.Globals.PelnoFenucts.Current.Plugins.Values)
                    {
                        var sfdc = product as ISfdcProduct;
                        if(sfdc != null)
                        {
                            SfdcFamilies[sfdc.SfdcFamilyLTID] = sfdc;
                            list.Add(sfdc.SfdcFamilyLTID);
                        }
                    }
                    foreach(var ltid in list)
                        _ProductFamilies.Add(new LtString(ltid));
                }
                return _ProductFamilies;
            }
        }

        internal string GetFamilyForLTID(string ltid)
        {
            // The two scanned pseudo-entries map to fixed family names. "AnyProduct_LT" and any ID
            // not collected by ProductFamilies return null.
            if(ltid == "AnyScannedProduct_LT")
                return "Scanned";
            else if(ltid == "AnyScannedProductFamily_LT")
                return "ScannedFamilies";
            ISfdcProduct sfdc;
            if(SfdcFamilies.TryGetValue(ltid, out sfdc))
                return sfdc.SfdcFamily;
            return null;
        }

        #endregion Product Family

        #region Commands
        internal void BrowseMyAlvovio()
        {
            // User clicked browse cases link
            CedUrlClicked ced = new CedUrlClicked(CED.UrlForCed("kbclick",
                "symhelp.myalvovio"), KbClickType.FindCases, "symhelp");
            ced.Display();
        }

        internal void BrowseContactSupport()
        {
            // User clicked browse case entitlements
            CedUrlClicked ced = new CedUrlClicked(CED.UrlForCed("kbclick",
                "symhelp.contacttechsupport"),
                KbClickType.FindCases, "symhelp");
            ced.Display();
        }
        #endregion Commands

        #region job monitoring

        /// <summary>
        /// While a session is authenticated, the user must confirm with Yes; any other answer
        /// cancels the close. A confirmed close from the Choice page sends a logout ping. The
        /// return value is true only on ConfirmUpload with no FTP failure, and false otherwise or
        /// if reading that state throws.
        /// </summary>
        internal bool? OnWindowClosing(CancelEventArgs e)
        {
            if(SfdcSession != null && SfdcSession.IsAuthenticated)
            {
                if("Yes_LT" != LtMessageBox.Show("SfdcCancelWarning_LT",
                                            null,
                                            "Yes_LT",
                                            "No_LT"))
                {
                    e.Cancel = true;
                }
                else if(CurrentPage == Page.Choice)
                    SelsarexTelemetry.SendUiPing(UiActivityType.SfdcLogout.ToString());
            }
            // This runs whether or not the close was just cancelled above.
            try
            {
                if(CurrentPage == Page.ConfirmUpload &&
                    !View.ConfirmUploadPage.ViewModel.IsFtpFailed)
                    return true;
                
                return false;
            }
            catch
            {
                return false;
            }
           
        }

        internal void CancelAndLogOut()
        {
            // Disposal runs first, and each registered page is reset afterwards, so pages return
            // to their initial state on the Login page.
            DisposeSfdcSession();
            CurrentPage = Page.Login;

            // Reset each sub-page, in case it reset didn't happen in the background when SfdcSession was disposed
            _Pages.Values.ForEach(page => page.Reset());
        }

        // called by window closing w/logout
        internal void LogoutCloseWindow()
        {
            DisposeSfdcSession();
            CloseWindow();
        }

        // called by window closed
        internal void OnWindowClosed()
        {
            DisposeSfdcSessionInBackground();
        }

        internal SfdcSession ResetSfdcSession()
        {
            // Only one session is held at a time: any existing one is disposed before the
            // replacement is stored. The replacement calls back into OnSessionTimeout.
            DoDisposeSfdcSession();
            return SfdcSession = new SfdcSession() { OnSessionTimeout = OnSessionTimeout };
        }

        private Boolean OnSessionTimeout()
        {
            Boolean retval = false;
            // The prompt runs on the UI thread and retval is captured by the lambda. Cancel leaves
            // it false. NotLoggedIn shows a message and loops back to the prompt. Any other error
            // shows a message and stops with false. Success stops with true.
            UiProperties.Current.InvokeUiThread(() =>
            {
                while(true)
                {
                    // Re-prompts with the login page's username already filled in.
                    var sfdccred = PasswordRequestViewModel<SecureCredentials>.ShowDialog("SFDCSessionTimeout_LT",
                              UiNames.ThisApp,
                              LoadSecureCredentials,
                              View.LoginPage.ViewModel.Username);
                    if(sfdccred == null)    //user hit Cancel button
                        return;

                    var set_dlg = new QuickProgressVM<SfdcSession.AuthError>("SfdcProgressAuthenticating_LT",
                                                                    (bw) => SfdcSession.Authenticate(sfdccred.Username, sfdccred.Password, null));
                    set_dlg.ShowDialog();

                    switch(set_dlg.Result)
                    {
                        case SfdcSession.AuthError.NotLoggedIn: //auth failed
                            LtMessageBox.Show(View.LoginPage.ViewModel.MessageForAuthError(set_dlg.Result));
                            break;

                        default:    //some other error
                            LtMessageBox.Show(View.LoginPage.ViewModel.MessageForAuthError(set_dlg.Result));
                            return;

                        case SfdcSession.AuthError.Success: //login successful
                            retval = true;
                            return;
                    }
                }
            }, true);
            return retval;
        } //OnSessionTimeout

        private Boolean LoadSecureCredentials(String username, WinApi.SdSecureString password, out SecureCredentials sfdccred)
        {
            // Builds the credentials from password.Detach() wrapped in a new SdSecureString with
            // crypt protection. It always reports success.
            sfdccred = new SecureCredentials
            {
                Username = username,
                Password = new WinApi.SdSecureString(password.Detach(), add_crypt_protect:true),
            };
            return true;
        }

        /// <summary>
        /// Collects the worker each page returns from OnSessionClosed. A background task then polls
        /// every 250 ms until every non-null worker is idle, and only then disposes the session, so
        /// page work finishes before the session goes away.
        /// </summary>
        private void DisposeSfdcSessionInBackground()
        {
            var bws = new List<BackgroundWorker>();
            foreach(var child in View.Pages.Children)
            {
                var user_control = child as UserControl;
                if(user_control != null)
                {
                    var page = user_control.Content as FrameworkElement;
                    var vm = page.DataContext as ISfdcSessionViewModel;
                    bws.Add(vm.OnSessionClosed());
                }
            }

            SdBackgroundWorker.Do(() =>
            {
                foreach(var bw in bws)
                {
                    while(bw != null && bw.IsBusy)
                        Thread.Sleep(250);
                }
                DoDisposeSfdcSession();
            });
        }

        void DisposeSfdcSession()
        {
            // Runs each page's OnSessionClosed on the UI thread before disposal. Unlike the
            // background path, the workers returned here are not waited for.
            UiProperties.Current.InvokeUiThread(() =>
            {
                // Call OnSessionClosed, in case it didn't happen in the background when SfdcSession was disposed
                foreach(var child in View.Pages.Children)
                {
                    var user_control = child as UserControl;
                    if(user_control != null)
                    {
                        var page = user_control.Content as FrameworkElement;
                        var vm = page.DataContext as ISfdcSessionViewModel;
                        vm.OnSessionClosed();
                    }
                }
            }, true);

            DoDisposeSfdcSession();
        }  // DisposeSfdcSession

        /// <summary>
        /// Does nothing when there is no session. The field is cleared after Dispose, so repeated
        /// calls do not dispose the same session twice.
        /// </summary>
        void DoDisposeSfdcSession()
        {
            if(SfdcSession != null)
            {
                SfdcSession.Dispose();
                SfdcSession = null;
            }
        }
        #endregion job monitoring

        #region scanned product extensions

        private SetDictionary<string, string> _ScannedProductVersions;

        internal SetDictionary<string, string> GetScannedProductVersions()
        {
            // Built once and cached, even when empty. Each scanned product is converted to an SFDC
            // product and version. A pair is kept only when the result is not VersionNotFound and
            // both strings are non-empty. A product whose lookup or conversion throws is skipped.
            if(_ScannedProductVersions == null)
            {
                var product_map = new SetDictionary<string, string>();
                using(var db = App.Current.Sdb.OpenDb())
                {
                    foreach(var family in this.GetScannedProducts())
                    {
                        try
                        {
                            string product = null, version = null;
                            var result = SfdcProduct.TryToConvert(new Product(SdProd.Lookup(db, family)), ref product, ref version);
                            if(result != SfdcProduct.Result.VersionNotFound
                                && !String.IsNullOrEmpty(product)
                                && !String.IsNullOrEmpty(version))
                                product_map.Add(product, version);
                        }
                        catch {}
                    }
                }
                _ScannedProductVersions = product_map;
            }
            return _ScannedProductVersions;
        }

        Set<string> _ScannedSfdcProducts;
        internal Set<string> ScannedSfdcProducts
        {
            get
            {
                // Holds the product keys of the version map, cached on first read.
                if(_ScannedSfdcProducts == null)
                {
                    _ScannedSfdcProducts = new Set<string>();
                    GetScannedProductVersions().Keys.ForEach(key =>
                    {
                        _ScannedSfdcProducts.Add(key);
                    });
                }
                return _ScannedSfdcProducts ?? new Set<string>();
            }
        }

        private void SetScannedFamilies()
        {
            // Maps each scanned short name through the plugin dictionary to its SfdcFamily. Names
            // with no plugin, or whose plugin is not an ISfdcProduct, are skipped.
            _ScannedFamilies = new Set<string>();
            var families = GetScannedProducts();
            foreach(var family in families)
            {
                IProductPlugin product;
                if(Alvovio.Help.Globals.PelnoFenucts.Current.Plugins.TryGetValue(family, out product))
                {
                    var sfdc = product as ISfdcProduct;
                    if(sfdc != null)
                        _ScannedFamilies.Add(sfdc.SfdcFamily);
                }
            }
        }

        private Set<string> _ScannedFamilies;
        internal Set<string> ScannedFamilies
        {
            get
            {
                if(_ScannedFamilies == null)
                    SetScannedFamilies();
                return _ScannedFamilies ?? new Set<string>();
            }
        }

        private Set<string> _ScannedProducts;
        internal IEnumerable<string> GetScannedProducts()
        {
            // The query selects the short names of product scans whose status is Completed and
            // whose category is not Other. If ScanLPCompleted is set, "EPClient" is added as well.
            // Exceptions are swallowed. If OpenDb throws, the field stays null and a later call
            // queries again; a failure after the set exists keeps whatever was added.
            if(_ScannedProducts == null)
            {
                try
                {
                // determine initial selection
                using(var db = App.Current.Sdb.OpenDb())
                {
                    _ScannedProducts = new Set<string>();
                    var sql = new Sql<SdProdScanTbl>(db);
                    sql.Join(SqlInst.JoinType.Inner, SdProdTbl.RowId, SdProdScanTbl.ProdRowIdFK);
                    sql.AddField(SdProdTbl.ShortName);

                    sql.Where.And<Int32>(SdProdScanTbl.StatusI, SqlWhere.Operator.Equal, (Int32) SdProdScan.StatusType.Completed);
                    sql.Where.And<Int32>(SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqual, (Int32) ProdScan.CategoryType.Other);

                    foreach(DataRow row in sql.ExecuteRows().Rows)
                        _ScannedProducts.Add(row[0].ToString());
                }

                if(Alvovio.Diag.Smr.ThreatScanSettings.Current.ScanLPCompleted)
                    _ScannedProducts.Add("EPClient");
                }
                catch
                {}
            }
            return _ScannedProducts;
        }

        internal bool IsConsumerMode
        {
            get
            {
                // False when UiProperties.Current is null.
                return UiProperties.Current != null && UiProperties.Current.UiProductDisplayMode == ProductBrand.Consumer;
            }
        }
        #endregion scanned product extensions

        #region forwarded commands

        /// <summary>
        /// Both accessors go straight to the login page view model, so the command lives in one
        /// place.
        /// </summary>
        public ICommand SaveLocallyCmd
        {
            get { return View.LoginPage.ViewModel.SaveLocallyCmd; }
            set { View.LoginPage.ViewModel.SaveLocallyCmd = value; }
        }

        #endregion forwarded commands
    }

    #region extension methods

    [DesignerCategory("Code")]
    public static class ExtensionMethods
    {
        public static bool IsSFDC(this SfdcUploadVM.SessionType login_type)
        {
            // True for SymAccount and Both. For MFT, 2 & 1 = 0, so the result is false.
            return (login_type & SfdcUploadVM.SessionType.SymAccount) == SfdcUploadVM.SessionType.SymAccount;
        }

        public static bool IsMFT(this SfdcUploadVM.SessionType login_type)
        {
            // True for MFT and Both. For Both, 3 & 2 = 2, so the result is true.
            return (login_type & SfdcUploadVM.SessionType.MFT) == SfdcUploadVM.SessionType.MFT;
        }
    }

    #endregion extension methods

}
