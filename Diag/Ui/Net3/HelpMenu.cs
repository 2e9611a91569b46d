/*
 * Builds the Help menu from a static item list. The FAQ link and the feedback dialog are hidden in
 * Consumer display mode. The third-party attribution dialog, which loads an embedded HTML
 * resource, and the About dialog are always present.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Reporting;


namespace Alvovio.Diag.Ui.Net3
{
    class HelpMenu : SdMenuItem
    {
        /// <summary>
        /// The IsHidden values are computed once, when the static list is initialised. A later
        /// change of UiProductDisplayMode does not update them in this menu.
        /// </summary>
        private static List<SdMenuItem> m_items = new List<SdMenuItem>()
        {
            new SdMenuItem(Strings.ViewOnlineFAQ_LT, () =>
            {
                CedUrlClicked ced = new CedUrlClicked(CED.UrlForCed("kbclick",
                    "help.about.faq"), KbClickType.FaqHyper, string.Empty);
                ced.Display();
            }) { IsHidden = Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode == Help.ProductBrand.Consumer },
            new SdMenuItem(Strings.Feedback_LT, () => new FeedbackViewModel().ShowDialog()) { IsHidden = Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode == Help.ProductBrand.Consumer },
            new SdMenuItem(Strings.ThirdPartyAttributions_LT, () => new ThirdPartyAttributionVm("SymDiagUi3", @"Alvovio.Diag.Ui.Net3.thirdpartyattribution.html").ShowDialog()),
            new SdMenuItem(Strings.About_LT, () => new AboutViewModel().ShowDialog()),
        };

        public HelpMenu()
            : base(Strings.Help_LT, m_items)
        {
        }
    }
}
