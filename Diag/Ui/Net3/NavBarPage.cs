namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A page of the main window's navigation bar: its name (the text id shown on its button) and
    /// the content shown when it is selected.
    /// </summary>
    public class NavBarPage : ViewModel
    {
        private string _Name;
        private object _PageContent;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        public object PageContent
        {
            get { return _PageContent; }
            set { _PageContent = value; OnPropertyChanged("PageContent"); }
        }

        /// <summary>
        /// Right-aligned pages stay at the end of the bar.
        /// </summary>
        public virtual bool IsRightAligned { get { return false; } }

        /// <summary>
        /// Runs a sub-command given with a navigation (AppUi3.Navigate); none by default.
        /// </summary>
        public virtual void ExecuteSubcommand(string command)
        {
        }
    }

    /// <summary>
    /// A navigation bar entry that shows an overlay instead of a page.
    /// </summary>
    public abstract class NavBarOverlayPage : NavBarPage
    {
        public abstract void DisplayOverlay();
    }
}
