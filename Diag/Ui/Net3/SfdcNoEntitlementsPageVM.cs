/*
 * View model for the no-entitlements page: it shows a localized description that includes the
 * tool's name, and offers a single secondary Back button that returns the parent dialog to the
 * Entitlements page.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Ui.Net3.Controls;
using Alvovio.Diag.Ui.Net3.SfdcWidgets;
using System.Windows.Input;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.SaaUpload;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class SfdcNoEntitlementsPageVM : SfdcSessionViewModel<SfdcNoEntitlementsPage>
    {
        public override SfdcUploadVM.Page PageId => SfdcUploadVM.Page.NoEntitlements;

        public SfdcNoEntitlementsPageVM(SfdcNoEntitlementsPage view) : base(view)
        {
            MyAlvovioDescriptionStr = LtString.Format("SfdcOpenCaseInMyAlvovioDescription_LT",
                "Alvovio Diagnostic Tool");
            Loaded += SfdcCaseByNumberPageVM_Loaded;

            // The button keeps the BackCmd instance read here, because each read of BackCmd builds
            // a new RelayCommand.
            _Buttons = new ButtonItem[] {
				new SecondaryButtonItem
				{
					Label = "Back_LT",
					Command = BackCmd
				}
			};
        }


        private void SfdcCaseByNumberPageVM_Loaded(object sender, object eventArgs)
        {
        }

        public LtString MyAlvovioDescriptionStr { get; set; }

        public ICommand BackCmd => new RelayCommand(o =>
        {
            Parent.CurrentPage = SfdcUploadVM.Page.Entitlements;
        });
    }
}
