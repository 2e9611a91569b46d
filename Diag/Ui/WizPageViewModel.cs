/*
 * Base for wizard pages. Its virtual properties are permissive by default and can be overridden
 * per page. Wiz reads IsBackEnabled, IsBackVisible, IsNextEnabled and IsCancelEnabled to set the
 * buttons, and reads IsNextPageOk to gate Next. It calls MovingFromPage on the page being left,
 * and sets IsCurrentPage on the page entered.
 */
using System.Drawing;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// base wiz page view model used by all wizard pages
    /// </summary>
    public abstract class WizPageViewModel : ViewModel
    {
        public enum Moving
        {
            ToNextPage,
            ToPreviousPage
        }

        private bool _IsCurrentPage;
        private bool _IsPageDone;

        /// <summary>
        /// Set only within this assembly.
        /// </summary>
        public IWizUi WizUi { get; internal set; }
        public IWiz Wiz { get; internal set; }
        public abstract string DisplayName { get; }
        public abstract string Title { get; }

        public virtual bool IsBackVisible
        {
            get { return true; }
        }

        public virtual bool IsNextEnabled
        {
            get { return true; }
        }

        public virtual bool IsBackEnabled
        {
            get { return true; }
        }

        public virtual bool IsCancelEnabled
        {
            get { return true; }
        }

        public virtual bool IsNextPageExit
        {
            get { return false; }
        }

        public virtual bool IsNextPageOk
        {
            get { return true; }
        }

        public virtual bool IsPrevPageOk
        {
            get { return true; }
        }

        public virtual void Exit()
        {
        }

        public virtual SdScrollBarVisibility HorizontalScrollBar
        {
            get { return SdScrollBarVisibility.Auto; }
        }
        
        public bool IsCurrentPage
        {
            get { return _IsCurrentPage; }
            set
            {
                _IsCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }


        public bool IsPageDone
        {
            get { return _IsPageDone; }
            set
            {
                _IsPageDone = value;
                OnPropertyChanged("IsPageDone");
            }
        }

        /// <summary>
        /// These two are write-only. They are read only through StatusFont, which returns null if
        /// the matching font was never set.
        /// </summary>
        public Font StatusFontNormal { private get; set; }
        public Font StatusFontBold { private get; set; }

        public Font StatusFont
        {
            // The current page shows its status in the bold font, and every other page uses the
            // normal font.
            get { return IsCurrentPage ? StatusFontBold : StatusFontNormal; }
        }

        public enum SdScrollBarVisibility { Disabled, Auto, Hidden, Visible }

        /// <param name="moving"></param>
        public virtual void MovingFromPage(Moving moving)
        {
            // Leaving forward marks the page done, and leaving backward marks it not done.
            // Overrides should call the base method, or the page stays marked current after Wiz
            // has moved on.
            IsPageDone = moving == Moving.ToNextPage;
            IsCurrentPage = false;
        }
    }
}
