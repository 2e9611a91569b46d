using System.Windows.Controls;

using SR = Alvovio.Diag.Ui.Properties.Resources;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Properties;

using Alvovio.Help;
using Alvovio.Help.UI;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// object is defined solely to utilize the event handler: void ActionButtonMenuItem_Click(object sender, RoutedEventArgs e)
    /// needed to return the ActionButtonMenu object that was clicked.
    /// </summary>
    public abstract class ActionButtonMenuItem : MenuItem
    {
        // method clicked method to utilize for decoupling event handler from clicked interface object
        public abstract void Clicked();

        public LtString Title { get; set; }
        public ProductBrand Brand { get; set; }

        /// <summary>
        /// The translation is applied before Click is wired, so Header is set as soon as the item
        /// is built.
        /// </summary>
        public ActionButtonMenuItem(DbLang dblang, string title)
        {
            this.Title = title;
            SetTranslation(dblang);

            this.Click += new RoutedEventHandler(ActionButtonMenuItem_Click);
        }
        /// <summary>
        /// Can be called again on a language change; it translates Title in place and resets the
        /// Header.
        /// </summary>
        public void SetTranslation(DbLang dblang)
        {
            this.Title.SetTranslation(App.Current.Iso, dblang, DbLang.Ignore.None);
            this.Header = this.Title;
        }
        void ActionButtonMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Clicked();
        }
    }
}
