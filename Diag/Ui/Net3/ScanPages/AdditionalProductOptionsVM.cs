/*
 * Page view model that wraps an options control supplied by a product. The page shows only when
 * the control reports visible and at least one tracked product is checked and has advanced options
 * for the current scan categories. A change of scan mode or data collection type passes the new
 * categories to the control and announces IsVisible again. A product change announces it only when
 * the computed value actually changed. The control drives Next and Back through the write-only
 * Enable properties, and Apply and navigation confirmation are handed to it. OnClosed detaches
 * every handler.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Controls;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using static Alvovio.Diag.Database.ProdScan;
using System.Collections.Generic;
using Alvovio.Help;
using static Alvovio.Diag.Framework.Language;
using System.ComponentModel;

namespace Alvovio.Diag
{
  namespace Ui.Net3.ScanPages
  {
    /// <summary>
    /// This class is the page view model for a specific product.
    /// </summary>    
    internal class AdditionalProductOptionsVM : AdditionalOptionsVM<System.Windows.Controls.UserControl>, IScanPageUi
    {
      #region Public properties

      /// <summary>
      /// Write-only; the IsNextEnabled override reads the stored value.
      /// </summary>
      public bool EnableNextButton
      {
        set
        {
          _IsNextEnabled = value;
          OnPropertyChanged("IsNextEnabled");
        }
      }

      public bool EnableBackButton
      {
        set
        {
          _IsBackEnabled = value;
          OnPropertyChanged("IsBackEnabled");
        }
      }

      #endregion   

      #region Constructor and Destructor  

      public AdditionalProductOptionsVM(ScanStep step, ProductItem p, IAdvancedScanOptionsUi ui)
        : base(ui.Control as UserControl)
      {

        Step = step;

        ScanDialog.PropertyChanged += new PropertyChangedEventHandler(ScanDialog_PropertyChanged);

        AddProduct(p);

        _Ui = ui;
        // The title key is formatted with the control's own title key.
        PageTitle = "DataCollectionOptionsFor_LT".Format(_Ui.TitleLTID);
      }

      #endregion

      #region IAdvancedScanOptionsUi members

      public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType)
      {
        // Only proceed of the UI supports this interface
        IAdvancedScanOptionsUi2 ui2 = _Ui as IAdvancedScanOptionsUi2;

        // Navigation is allowed when the control does not implement IAdvancedScanOptionsUi2.
        return (ui2 == null || ui2.ConfirmNavigateFrom(buttonType));
      }

      #endregion

      #region Overrided Properties

      public override bool IsNextEnabled
      {
        get
        {
          return _IsNextEnabled;
        }
      }

      public override bool IsBackEnabled
      {
        get
        {
          return _IsBackEnabled;
        }
      }

      #endregion

      #region Methods

      public void MoveNext()
      {
        ScanDialog.MoveNext();
      }

      internal void AddProduct(ProductItem p)
      {
        p.PropertyChanged += new PropertyChangedEventHandler(product_PropertyChanged);
        _Products.Add(p);
      }

      private void product_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // last_is_visible starts false, so the first product change that makes the page visible
        // raises the event.
        bool current_is_visible = IsVisible;
        if (current_is_visible != last_is_visible)
        {
          last_is_visible = current_is_visible;
          OnPropertyChanged("IsVisible");
        }
      }

      private void ScanDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        switch (e.PropertyName)
        {
          case "ScanMode":
          case "DataCollectionType":
            // The control gets the new categories before visibility is re-read, since IsVisible
            // also asks the control.
            _Ui.OnCategorySelectionChanged(ScanDialog.GetScanCategories());
            OnPropertyChanged("IsVisible");
            break;
        }
      }

      public override void Apply()
      {
        _Ui.Apply();
      }

      public override bool IsVisible
      {
        get
        {
          Set<CategoryType> categories = new Set<CategoryType>(ScanDialog.GetScanCategories());

          return _Ui.IsVisible &&
          _Products.TrueForAny(p => p.IsChecked == true && p.HasAdvancedScanOptions(categories));
        }
      }

      protected override void OnClosed()
      {
        _Products.ForEach(p => p.PropertyChanged -= product_PropertyChanged);
        ScanDialog.PropertyChanged -= ScanDialog_PropertyChanged;
        base.OnClosed();
      }
         

      public void SetScanEnableStatus(bool enable, string product, CategoryType category)
      {

        // Enabling removes the filter for this product and category; disabling adds it.
        if (enable)
        {
          ScanDialog.RemoveScanFilter(product, category);
        }
        else
        {
          ScanDialog.FilterOutScan(product, category);
        }
      }

      #endregion

      #region Underlying Data Members    
      private IAdvancedScanOptionsUi _Ui;
      private List<ProductItem> _Products = new List<ProductItem>();
      private bool _IsNextEnabled = true;
      private bool _IsBackEnabled = true;
      private bool last_is_visible = false;
      #endregion   
    }
  }
}
