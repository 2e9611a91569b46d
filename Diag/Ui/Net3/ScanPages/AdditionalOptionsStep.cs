/*
 * Wizard step holding the additional-options pages. Its title depends on whether the scan mode is
 * CustomFilesOnly. AddOptionalPages supplies the optional pages, and the additional-files page is
 * added last. Apply runs each visible page that implements IAdditionalOptionsVM.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Help;
using System.Windows;

namespace Alvovio.Diag
{
  namespace Ui.Net3.ScanPages
  {
    public class AdditionalOptionsStep : ScanStep
    {
      #region Constructor

      public AdditionalOptionsStep(ScanOverlayVM dialog) : base (dialog)
      {
        SetTitle();

        var addOptionalPages = new AddOptionalPages(this, dialog);
        addOptionalPages.AddPages();

        // Added after the optional pages, so it is the step's last page.
        AddPage(new AdditionalFilesVM(this));
      }

      #endregion

      #region Public Methods
      
      internal void AddWizardPage(IWizardPage page)
      {
        AddPage(page);
      }
      
      private void SetTitle()
      {
        ScanOverlayVM.Mode mode = ScanDialog.ScanMode;

        if (mode == ScanOverlayVM.Mode.CustomFilesOnly)
        {
          Title = "ChooseFiles_LT";
        }
        else
        {
          Title = "AdditionalOptions_LT";
        }
      }

      public void Apply()
      {
        foreach (IWizardPage page in Pages)
        {
          // Hidden pages are skipped, so their settings are not applied.
          if (page.IsVisible)
          {
            if (page is IAdditionalOptionsVM)
            {
              (page as IAdditionalOptionsVM).Apply();
            }
          }
        }
      }
      #endregion
    }
  }
}
