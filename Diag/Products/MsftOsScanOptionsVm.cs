/*
 * View model for the OS advanced scan options page. When the page loads, it finds the MsftOs
 * plugin by its short name in the global plugin table and wraps that plugin's optional scripts in
 * an Item for the view to bind to. Apply copies the item's children back into the plugin's
 * OptionalScripts. OnLoaded must therefore run first: until it finds the plugin, OptionItem is
 * null and Apply does nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using Alvovio.Diag.Ui.Net3;
using static Alvovio.Diag.Database.ProdScan;
using static Alvovio.Diag.Ui.Net3.ScanOptions;
using Alvovio.Help;
using Alvovio.Help.ScriptEngine;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Products
{
    public class MsftOsScanOptionsVm : Alvovio.Diag.Ui.Net3.UserControlViewModel<MsftOsScanOptions>, Alvovio.Help.IAdvancedScanOptionsUi
    {
        private Item _optionsItem;

        public void Apply()
        {
            if (OptionItem == null)
            {
                return;
            }

            IProductPlugin productPlugin;
            // The whole OptionalScripts list is replaced by a new list of the item's children. If
            // no plugin is registered under the key, the user's choices are dropped.
            if (Globals.PelnoFenucts.Current.Plugins.TryGetValue(MsftOs.ProductShortName, out productPlugin))
            {
         	    ((MsftOs)productPlugin).OptionalScripts = OptionItem.Items.ToList();
            }
           
        }

        /// <summary>
        /// Changing the category selection does not change this page.
        /// </summary>
        public void OnCategorySelectionChanged(IEnumerable<CategoryType> categories)
        {
            // No-Op
        }
    
        public string Key { get { return "MsftOsScanOpts"; } }

        public string TitleLTID { get { return "OS_LT"; } }

        public bool IsVisible { get { return true; } }

        public IScanPageUi ScanDialog { get; set; }
      

        #region Option Item
        
        /// <summary>
        /// Gets/Sets the OptionItem of this viewmodel.
        /// </summary>
        /// <value>The Item object containing the option state.</value>
        public Item OptionItem
        {
            get { return _optionsItem; }
            set
            {
                _optionsItem = value;
                // Raising the notification lets the bound view rebuild its option list whenever a
                // new Item is assigned.
                OnPropertyChanged("OptionItem");
            }
        }

        #endregion

        #region IProductOptionsUi Members

        #region UserControlViewModel<MsftOsScanOptions> Overrides

        protected override void OnLoaded()
        {
            IProductPlugin productPlugin;
            if (Globals.PelnoFenucts.Current.Plugins.TryGetValue(MsftOs.ProductShortName, out productPlugin))
            {  
                 // If the plugin is not found, OptionItem keeps its previous value, which is null
                 // on the first load.
                 OptionItem = Item.Create(productPlugin.OptionalScripts, true);
                
            }
        }

        #endregion

        #endregion
    }
}
