/*
 * Drives the save overlay, which shows either the save page or, once ShowSfdcUpload is called, an
 * attach page in its place. CurrentVM picks the attach VM when it is set and falls back to the
 * save VM. SaveControl and AddButtons follow the same choice, which is why they depend on
 * AttachVM. Cancel asks the current page to confirm before closing, while exit confirmation and
 * case updates go to the save VM alone.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

using Alvovio.Diag.Ui.Net3.ScanPages;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3
{
    public class SaveOverlayVM : OverlayViewModel<SaveOverlay> 
    {
        public SaveOverlayVM()
        {
            // create our own instance of save VM.
            SaveVM = new SaveVM(false) {Overlay = this};
        }
        
        #region SaveControl
        /// <summary>
        /// VM knows nothing on views - the control comes from the current page VM.
        /// </summary>
        [DependsOn("AttachVM")]
        public Control SaveControl
        {
            get
            {
                // The control shown in the overlay belongs to whichever page CurrentVM selects.
                if (CurrentVM != null)
                    return CurrentVM.Control as Control;
                return null;
            }
        }
        #endregion

        #region CancelButtonLabel
        private string _CancelButtonLabel = "Cancel_LT";
        public string CancelButtonLabel
        {
            get { return _CancelButtonLabel; }
            set { _CancelButtonLabel = value; OnPropertyChanged("CancelButtonLabel"); }
        }
        #endregion
        #region SaveVM
        public SaveVM SaveVM { get; private set; }
        #endregion
        #region AttachVM
        private AttachToCaseVM _AttachVM;
        public AttachToCaseVM AttachVM 
        {
            get { return _AttachVM; }
            set 
            {
                _AttachVM = value;
                OnPropertyChanged("AttachVM");
            }
        }
        #endregion
        #region CurrentVM
        /// <summary>
        /// CurrentVM -- the attach VM if shown, otherwise the save VM.
        /// </summary>
        public IScanPage CurrentVM 
        {
            get 
            {
                // Assigning to an IScanPage local lets the null-coalescing operator choose between
                // the two page types; for example, after CloseSfdcUpload sets AttachVM to null,
                // the save VM is current again.
                IScanPage vm = AttachVM;
                return vm ?? SaveVM;
            }
        }
        #endregion

        #region AddButtons
        [DependsOn("AttachVM")]
        public IEnumerable<ButtonItem> AddButtons 
        {
            get 
            {
                if (AttachVM != null)
                    return AttachVM.AddButtons;
                if (SaveVM != null)
                    return SaveVM.AddButtons;
                return null;
            }
        }
        #endregion

        #region CancelCmd
        public bool WasCanceled { get; set; }

        /// <summary>
        /// The cancel command - closes the overlay
        /// </summary>
        public ICommand CancelCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // With no current page the overlay closes at once; a page that declines
                    // ConfirmCancel keeps it open and leaves WasCanceled unchanged.
                    if (CurrentVM == null || CurrentVM.ConfirmCancel())
                    {
                        WasCanceled = true;
                        Close(this);
                    }
                });
            }
        }
        #endregion

        #region Implementation

        public override bool ConfirmExit()
        {
            // Only the save VM is asked, even while the attach page is shown.
            return SaveVM == null || SaveVM.ConfirmExit();
        }

        #region IsGrayed
        private bool _IsGrayed = false;
        public bool IsGrayed
        {
            get { return _IsGrayed; }
            set { _IsGrayed = value; OnPropertyChanged("IsGrayed"); }
        }
        #endregion

        public void UpdateCase()
        {
            if (SaveVM != null)
                SaveVM.UpdateCase();
        }

        /// <summary>
        /// Shows the SFDC Upload
        /// </summary>
        internal void ShowSfdcUpload()
        {
            // Setting AttachVM raises its change, and SaveControl and AddButtons list AttachVM in
            // their DependsOn attributes.
            AttachVM = new AttachToCaseVM { Overlay = this };
        }

        internal void CloseSfdcUpload()
        {
            AttachVM = null;
        }

        internal void RefreshUi()
        {
            // Lets a page make the overlay read its buttons again when they change without
            // AttachVM changing.
            OnPropertyChanged("AddButtons");
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The case is refreshed after the base load handling.
            UpdateCase();
        }
        #endregion
    }
}
