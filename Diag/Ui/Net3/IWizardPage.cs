/*
 * Declares what a wizard overlay asks of each page: visibility, Back and Next permission, extra
 * buttons, and confirmations before navigating, cancelling or exiting.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A page of a wizard overlay (WizardOverlayVM), in a step (WizardStep).
    /// </summary>
    public interface IWizardPage : ISelectable
    {
        bool IsVisible { get; }
        int Ordinal { get; set; }
        WizardStep Step { get; set; }
        bool IsBackAllowed { get; }
        bool IsNextAllowed { get; }
        bool IsCancelShown { get; }
        bool IsRebootShown { get; }
        string NextButtonLabel { get; }
        IEnumerable<ButtonItem> AddButtons { get; }
        bool ConfirmNavigateTo();
        /// <summary>
        /// The button type is nullable, so a navigation away may come without a wizard button.
        /// </summary>
        bool ConfirmNavigateFrom(WizardButton.Type? buttonType);
        void OnNavigationCanceled();
        void RunSilent();
        bool ConfirmCancel();
        bool ConfirmExit();
    }
}
