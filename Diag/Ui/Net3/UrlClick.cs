/*
 * Opens a link and then reports the click through a subclass hook. Display opens the link directly
 * unless telemetry pings have failed and the proxy does not require authentication. In that case
 * it first asks the user whether to copy the URL, continue to the website, or cancel. Only the
 * paths that launch the URL call SendUiAction, and every exception inside Display is swallowed.
 * ConvertKbClickType maps each click kind to a UI activity for the subclass pings. UrlClicked
 * keeps a Grid.Url for the link and sends no ping.
 */
using System;
using System.Windows;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Reporting;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public abstract class UrlClick
    {
        public const string SymHelp = "symhelp";
        protected const string UnknownStr = "UnknownStr";

        protected abstract KbClickType KbClickType { get; }
        protected abstract void SendUiAction();

        protected string Url { get; set; }

        protected UrlClick(string url)
        {
            Url = url;
        }

        public void Display()
        {
            try
            {
                if (EnttTelemetry.HasFailedPings && !EnttTelemetry.ProxyRequiresAuthentication)
                {
                    var buttonClickStr =
                        LtMessageBox.Show(LtString.Format("CheckInternetConnection_LT", Url), Help.UiNames.ThisApp, "CopyURL_LT",
                            "ContinuetoWebsite_LT", "Cancel_LT");
                    // Any result other than the two named keys, including null, does nothing.
                    if (buttonClickStr != null)
                    {
                        if (buttonClickStr.Equals("ContinuetoWebsite_LT"))
                        {
                            Process.LaunchFileOrURL(Url);
                            // The ping is sent only after a launch; copying the URL is not
                            // reported.
                            SendUiAction();
                        }
                        else if (buttonClickStr.Equals("CopyURL_LT"))
                        {
                            SdClipboard.SetData(DataFormats.UnicodeText, Url);
                        }
                    }
                }
                else
                {
                    Process.LaunchFileOrURL(Url);
                    SendUiAction();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each click kind maps to the UI activity with the same name. Any other value throws, and
        /// when this happens inside SendUiAction called from Display, the catch there swallows it.
        /// </summary>
        protected UiActivityType ConvertKbClickType()
        {
            switch (KbClickType)
            {
                case KbClickType.OpenPdf:
                    return UiActivityType.OpenPdf;
                case KbClickType.OpenPdfFolder:
                    return UiActivityType.OpenPdfFolder;
                case KbClickType.OpenUrl:
                    return UiActivityType.OpenUrl;
                case KbClickType.AdditionalProductCheck:
                    return UiActivityType.AdditionalProductCheck;
                case KbClickType.OpenVirusAndThreatProtection:
                    return UiActivityType.OpenVirusAndThreatProtection;
                case KbClickType.OpenQuarantine:
                    return UiActivityType.OpenQuarantine;
                case KbClickType.RptKbLink:
                    return UiActivityType.RptKbLink;
                default:
                    throw new Exception("Unknown KbClickType: " + KbClickType);
            }
        }
    }

    public class UrlClicked : UrlClick
    {
        private readonly global::Alvovio.Diag.Framework.Grid.Url _Url;
        private KbClickType _KbClickType;

        protected override KbClickType KbClickType
        {
            get { return _KbClickType; }
        }

        public UrlClicked(string url, string productShortName, KbClickType kbClickType)
            : base(url)
        {
            // The string overload builds its own Url object from the link and the product short
            // name.
            _Url = new global::Alvovio.Diag.Framework.Grid.Url{DestUrl = url, ProductShortName = productShortName};
            _KbClickType = kbClickType;
        }

        public UrlClicked(global::Alvovio.Diag.Framework.Grid.Url url, KbClickType kbClickType)
            : base(url.DestUrl)
        {
            _Url = url;
            _KbClickType = kbClickType;
        }

        /// <summary>
        /// This sends no telemetry, so Display only opens the link for this class.
        /// </summary>
        protected override void SendUiAction()
        {
        }
    }
}
