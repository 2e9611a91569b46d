/*
 * Drives a multi-page wizard. It creates the view model of type T, hands it this wizard, builds
 * one button per button type, and starts with an empty PageList for callers to fill.
 * DisplayFirstPage must run after the pages are added. Each later page change marks the new page
 * current, recomputes button states from that page's flags, and asks the view model to redraw.
 * Clicks come in through ButtonClick, where Next and Back first let the page being left update its
 * flags through MovingFromPage.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui
{
    public class Wiz<T>: IWiz where T: IWizViewModel
    {
        private WizPageViewModel _CurrentPage;
        /// <summary>
        /// Index into PageList of the current page. It is kept alongside CurrentPage so that Next
        /// and Back can step by one.
        /// </summary>
        private int _PageIndex;

        public List<WizButton> ButtonList { get; private set; }
        public List<WizPageViewModel> PageList { get; private set; }

        public WizPageViewModel CurrentPage
        {
            get { return _CurrentPage; }
            // Saves the outgoing page into PreviousPage before replacing it. On the first
            // SetCurrentPage call, PreviousPage therefore becomes null.
            private set
            {
                PreviousPage = _CurrentPage;
                _CurrentPage = value;
            }
        }

        public WizPageViewModel PreviousPage { get; set; }

        public IWizViewModel UiViewModel { get; private set; }

        public Wiz()
        {
            // T must have a public parameterless constructor, otherwise Activator.CreateInstance
            // throws at runtime.
            UiViewModel = (IWizViewModel)(T)Activator.CreateInstance(typeof(T));
            UiViewModel.Wiz = this;
            ButtonList = WizButton.CreateList();
            PageList = new List<WizPageViewModel>();
        }

        public void DisplayFirstPage()
        {
            // With no pages added, nothing is shown and CurrentPage stays null.
            if (PageList.Count > 0)
                SetCurrentPage(0);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageIndex"></param>
        private WizPageViewModel SetCurrentPage(int pageIndex)
        {
            // pageIndex must lie within PageList, otherwise the indexer throws. The page is marked
            // current before SetButtons and DisplayWizPanel run, so both see the new state. The
            // page is returned so that ClickedPrevious can adjust it in the same statement.
            _PageIndex = pageIndex;
            CurrentPage = PageList[_PageIndex];
            CurrentPage.IsCurrentPage = true;

            SetButtons();

            UiViewModel.DisplayWizPanel();

            return CurrentPage;
        }

        public void DisableButtons()
        {
            // Disables every button, whatever the page's flags say. RenableButtons restores the
            // states from CurrentPage.
            Buttons(WizButton.Action.Disabled);
        }

        public void RenableButtons()
        {
            SetButtons();
        }
       
        private void SetButtons()
        {
            // Reads the current page's flags, so CurrentPage must already be set. Calling this
            // before DisplayFirstPage throws.
            var action = CurrentPage.IsBackEnabled ? WizButton.Action.Enabled : WizButton.Action.Disabled;
            Button(WizardButton.Type.Back, action);

            action = CurrentPage.IsBackVisible ? WizButton.Action.Visible : WizButton.Action.NotVisible;
            Button(WizardButton.Type.Back, action); 
           
            action = CurrentPage.IsNextEnabled ? WizButton.Action.Enabled : WizButton.Action.Disabled;
            Button(WizardButton.Type.Next, action);
            
            action = CurrentPage.IsBackEnabled ? WizButton.Action.Enabled : WizButton.Action.Disabled;
            Button(WizardButton.Type.Back, action);

            action = CurrentPage.IsCancelEnabled ? WizButton.Action.Enabled : WizButton.Action.Disabled;
            Button(WizardButton.Type.Cancel, action);
        }

        /// <param name="action"></param>
        private void Buttons(WizButton.Action action)
        {
            foreach (var button in ButtonList)
                button.DoAction(action);
        }

        /// <param name="type"></param>
        /// <param name="action"></param>
        public void Button(WizardButton.Type type, WizButton.Action action)
        {
            // Find returns null when no button has this type. CreateList adds one button per type,
            // so the lookup succeeds as long as ButtonList is not altered.
            ButtonList.Find(p => p.Type == type).DoAction(action);
        }

        /// <param name="type"></param>
        public void ButtonClick(WizardButton.Type type)
        {
            // Any other type value falls through the switch and does nothing.
            switch (type)
            {
                case WizardButton.Type.Cancel:
                    UiViewModel.Close();
                    break;

                case WizardButton.Type.Next:
                    ClickedNext();
                    break;

                case WizardButton.Type.Back:
                    ClickedPrevious();
                    break;
            }
        }

        private void ClickedNext()
        {
            // Advances only when a later page exists and the page allows it. With 3 pages at index
            // 2, 2 < 2 is false, so Next does nothing. MovingFromPage runs first so the old page
            // clears IsCurrentPage and records completion before the new page takes over.
            if (_PageIndex < PageList.Count - 1 && CurrentPage.IsNextPageOk)
            {
                CurrentPage.MovingFromPage(WizPageViewModel.Moving.ToNextPage);
                SetCurrentPage(_PageIndex + 1);
            }
        }

        private void ClickedPrevious()
        {
            // At index 0 there is no earlier page, so Back is ignored.
            if (_PageIndex > 0)
            {
                // success on the back button means we're definitely not done, so 
                // set isPageIsDone to false upon moving to the new current page
                CurrentPage.MovingFromPage(WizPageViewModel.Moving.ToPreviousPage);
                SetCurrentPage(_PageIndex - 1).IsPageDone = false;
            }
        }
    }
}
