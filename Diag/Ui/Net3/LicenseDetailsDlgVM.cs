/*
 * Builds the license details window: its title is the application name, and its content is the
 * view of a LicenseDetailsPanelVM for the given product.
 */
using System.Windows;
using Alvovio.Help;
using static Alvovio.Diag.Ui.ViewModel;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework;

using DbLang = Alvovio.Diag.Framework.DbLang;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class LicenseDetailsDlgVM : WindowViewModel<LicenseDetailsDlg>
    {
        public LicenseDetailsDlgVM(string product_short_name)
        {
            TitleStr = (LtString)UiNames.ThisApp;
            View.Content = new LicenseDetailsPanelVM(product_short_name).View;
            Loaded += LicenseDetailsDlgVM_Loaded;
        }

        /// <summary>
        /// Removes the height cap once the view has loaded.
        /// </summary>
        void LicenseDetailsDlgVM_Loaded(object sender, object eventArgs)
        {
            View.MaxHeight = int.MaxValue;
        }

        public LtString TitleStr { get; set; }

    }
}
