using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Diag.Ui.Properties;
using Alvovio.Help;
using Alvovio.Help.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Base view model for action buttons. It owns visibility by brand, enablement and a delayed
    /// context menu.
    /// </summary>
    [Localize]
    public abstract class ActionButtonVM : NotifyPropertyChanged
    {
        // needed for the worker thread for BwOpenContextMenu. Used to open up context menu after a delay.
        private BackgroundWorker BwOpenContextMenu;

        public LtString Title { get; protected set; }
        public LtString TutorialToolTip { get; set; }
        public string TutorialCEDID { get; set; }
        // setter is not allowed for this property. Getter is there for binding within the xaml
        public Visibility ShowTutorialLink
        {
            // hides tutorial cedid if the CEDID is empty.
            get { return TutorialCEDID.ToString().Equals(string.Empty) ? Visibility.Hidden : Visibility.Visible; }

        }
        public LtString Description { get; protected set; }
        
        private bool _IsEnabled = true;

        private ProductBrand _Brand = ProductBrand.ALL;

        // object to contain the context menu items.
        public List<ActionButtonMenuItem> ContextItems { get; set; }
        public bool IsContextMenuVisible { get; set; }

        // xaml property that determines if the control is enabled
        public bool IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }
            set
            {
                this._IsEnabled = value;
                base.OnPropertyChanged("IsEnabled");
                // this needs to be updated so that the correct image is used with updated images
                base.OnPropertyChanged("ImageSource");
            }
        }

        public ProductBrand Brand
        {
            get
            {
                return this._Brand;
            }
            set
            {
                this._Brand = value;
                base.OnPropertyChanged("Brand");
            }
        }

        [DependsOn("Brand")]
        public bool IsVisible
        {
            get
            {
                // Visible when the display mode and Brand share any flag; the default ALL depends
                // on the flags that ALL sets.
                return (Help.UI.UiProperties.Current.UiProductDisplayMode & this.Brand) != 0;
            }
        }

        // subclassed implementations need to define this.
        protected abstract bool IsReportDisplayed { get; }
        public abstract void Clicked(string arg = null);

        public ActionButtonVM(string title, string description)
        {
            this.Title = title;
            this.Description = description;
            this.IsContextMenuVisible = false;
            this.ContextItems = new List<ActionButtonMenuItem>();

            // establish a notifypropertychanged event handler for UiProperties.
            UiProperties.Current.PropertyChanged += new PropertyChangedEventHandler(Current_PropertyChanged);

            this.TutorialToolTip = string.Empty;
            this.TutorialCEDID = string.Empty;
        }

        // triggered when a UiProperties notifypropertychanged event is fired.
        private void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged("IsVisible");
        }

        internal void WasClicked(string arg = null)
        {
            this.Clicked(arg);
        }

        protected void ContextMenuOpen()
        {
            if (this.BwOpenContextMenu == null)
            {
                this.BwOpenContextMenu = new BackgroundWorker();
                this.BwOpenContextMenu.DoWork += new DoWorkEventHandler(this._Bw_DoWork);
                this.BwOpenContextMenu.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this._Bw_RunWorkerCompleted);
            }
            // A call made while the 100 ms wait is still running is served by the pending open.
            if (!this.BwOpenContextMenu.IsBusy)
            {
                this.BwOpenContextMenu.RunWorkerAsync();
            }
        }

        /// <summary>
        /// RunWorkerCompleted fires on the thread that started the worker, so the property change
        /// is raised there.
        /// </summary>
        void _Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SetContextMenu(true);
        }

        void _Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(100);
        }

        internal void ContextMenuClosed()
        {
            this.SetContextMenu(false);
        }
        private void SetContextMenu(bool isVisible)
        {
            this.IsContextMenuVisible = isVisible;
            // notify property is needed for context menus because the Context Menu must be filled with items after translation.
            base.OnPropertyChanged("IsContextMenuVisible");

        }

    }
}
