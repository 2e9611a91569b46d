/*
 * Wizard step that wraps a single AddCustomerNameVM page and passes the document-reload callback
 * through to it, so the page can rebuild and save the document.
 */
using System;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net3
{
    using Document = Alvovio.Diag.Framework.PsDoc.Document;
    public class AddCustomerNameStep : WizardStep
    {
        public AddCustomerNameStep(WizardOverlayVM dialog)
            : base(dialog)
        {
            Title = "CreateWordDoc_LT";
            ViewModel = new AddCustomerNameVM(this);
            AddPage(ViewModel);
        }

        internal AddCustomerNameVM ViewModel { get; private set; }

        /// <summary>
        /// Reads and writes the view model's callback directly, which works because the constructor
        /// always creates ViewModel first.
        /// </summary>
        public Fn<Document> ReloadDocument
        {
            set { ViewModel.ReloadDocument = value; }
            get { return ViewModel.ReloadDocument; }
        }
    }
}
