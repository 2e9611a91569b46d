using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A page of a scan wizard step (ScanStep).
    /// </summary>
    public abstract class ScanStepPageVM<T> : WizardPageVM<T>, IScanPage where T : UserControl
    {
        public ScanStepPageVM()
        {
        }

        public ScanStepPageVM(ScanStep step)
            : base(step)
        {
        }

        public ScanStepPageVM(T page)
            : base(page)
        {
        }

        public ScanOverlayVM ScanDialog
        {
            get { return Wizard as ScanOverlayVM; }
        }

        /// <summary>
        /// Pages that keep their own visibility flag override these; the step re-reads IsVisible.
        /// </summary>
        public virtual void Show()
        {
            OnPropertyChanged("IsVisible");
        }

        public virtual void Hide()
        {
            OnPropertyChanged("IsVisible");
        }

        /// <summary>
        /// The handle of the window that shows this page; zero while it is not shown.
        /// </summary>
        protected IntPtr GetParentWindowHandle()
        {
            var window = View == null ? null : Window.GetWindow(View);
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
