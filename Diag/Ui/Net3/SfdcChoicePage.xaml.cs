/*
 * Offers, after sign-in, a choice between updating an existing case and creating a new one. The
 * page builds its view model with itself as the view. The view model's single Next button reads
 * the one flag behind IsCreateCase and IsUpdateCase. It then either moves the parent upload flow
 * to the Cases page, or loads entitlements and moves to the Entitlements page.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// After sign-in with an entitlement: update an existing case or create a new one.
    /// </summary>
    public partial class SfdcChoicePage : UserControl
    {
        public SfdcChoicePage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcChoicePageVM(this);
        }

        internal SfdcChoicePageVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcChoicePageVM; }
        }
    }

    /// <summary>
    /// Next goes to the open cases or to the entitlements (to create a case).
    /// </summary>
    public class SfdcChoicePageVM : SfdcSessionViewModel<SfdcChoicePage>
    {
        private bool _IsCreateCase;

        public SfdcChoicePageVM(SfdcChoicePage view)
            : base(view)
        {
            _Buttons = new ButtonItem[]
            {
                new ButtonItem { Label = "Next_LT", Command = new RelayCommand(o => Next()) },
            };
        }

        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.Choice; }
        }

        public bool IsCreateCase
        {
            get { return _IsCreateCase; }
            // Both names are raised because IsUpdateCase is derived from the same field, so
            // anything bound to either sees the change.
            set { _IsCreateCase = value; OnPropertyChanged("IsCreateCase"); OnPropertyChanged("IsUpdateCase"); }
        }

        public bool IsUpdateCase
        {
            get { return !_IsCreateCase; }
            set { IsCreateCase = !value; }
        }

        private void Next()
        {
            if (IsCreateCase)
            {
                // Entitlements are loaded before the page switch, so they are requested again each
                // time Next is pressed with create chosen.
                Parent.View.EntitlementsPage.ViewModel.LoadEntitlements();
                Parent.CurrentPage = SfdcUploadVM.Page.Entitlements;
            }
            else
                Parent.CurrentPage = SfdcUploadVM.Page.Cases;
        }

        public override void Reset()
        {
            base.Reset();
            // A reset always returns to update; the setter notifies both properties.
            IsCreateCase = false;
        }
    }
}
