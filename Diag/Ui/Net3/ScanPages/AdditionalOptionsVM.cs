/*
 * Generic base for additional-options pages. It holds the page control (created with new T() or
 * passed in), a title key, and "page X of Y" text built from Ordinal and the step's visible page
 * count. A silent run simply calls Apply.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Ui;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag
{
  namespace Ui.Net3.ScanPages
  {
    [Localize]
    public abstract class AdditionalOptionsVM<T> : ScanStepPageVM<AdditionalOptions>, IAdditionalOptionsVM where T : UserControl, new()
    {               
      public abstract void Apply();

      public AdditionalOptionsVM()
      {        
        Page = new T();        
      }
    
      protected AdditionalOptionsVM(T page)
      {
        Page = page;        
      }      


      public string PageCountStr
      {
        get
        {
          // For example, Ordinal 2 with 3 visible pages gives the "page 2 of 3" text.
          return "PageXOfY_LT".Format(Ordinal, Step.CountVisiblePages);
        }
      }

      public bool IsPageCountVisible
      {
        get
        {
          return Step.CountVisiblePages > 1;
        }
      }

      public string PageTitle { get; set; }

      public T Page { get; private set; }      
      
      protected override void OnLoaded()
      {
        // The count properties are announced again on every load, so they reflect the step's
        // visible pages at that moment.
        base.OnPropertyChanged("PageCountStr");
        base.OnPropertyChanged("IsPageCountVisible");
      }  

      public override void RunSilent()
      {
        Apply();
      }    

    }
  }
}
