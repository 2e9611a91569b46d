/*
 * Navigation contract for a wizard: its buttons and pages, the current and previous page, button
 * enabling, and dispatch of clicks by button type.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Ui
{
    public interface IWiz
    {
        List<WizButton> ButtonList { get; }
        List<WizPageViewModel> PageList { get; }
        WizPageViewModel CurrentPage { get; }
        WizPageViewModel PreviousPage { get; }
        void DisplayFirstPage();
        void DisableButtons();
        void RenableButtons();
        void ButtonClick(WizardButton.Type type);
    }
}
