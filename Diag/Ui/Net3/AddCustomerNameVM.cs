/*
 * Wizard page that asks for a customer name, stores it, then saves the document produced by the
 * reload callback and moves the wizard on if the save succeeds.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui.Net3
{
    using Document = Alvovio.Diag.Framework.PsDoc.Document;
    public class AddCustomerNameVM : WizardPageVM<AddCustomerName>
    {
        string _Customer;
        public string Customer { 
            get { return _Customer; } 
            set {
                _Customer = value;
                // The save button is enabled only for a non-empty name, so clearing the field
                // disables saving.
                _SaveButton.Enabled = !string.IsNullOrEmpty(value);
                OnPropertyChanged("Customer");
            }
        }

        ButtonItem _SaveButton = new ButtonItem { Label = "CreateWordDoc_LT", Default = true, Enabled = false };

        public AddCustomerNameVM(WizardStep step)
            : base(step)
        {
            _SaveButton.Command = new RelayCommand(o => {
                // Stored before the try block, so an exception here is not turned into the error
                // message box.
                CompanyNameUI.WriteCompanyName(Customer);
                try {
                    // A missing callback or a false result from the save leaves the wizard on this
                    // page; any exception shows the error text instead.
                    if (ReloadDocument != null && ProactiveServicesPage.SaveBCSPremiereDocument(ReloadDocument())) {
                        Wizard.MoveNext();
                    }
                } catch (System.Exception e) {
                    LtMessageBox.Show(LtString.Format("CreateWordDocError_LT", e.Message));
                }
            });
        }

        internal Fn<Document> ReloadDocument { get; set; }

        public override bool IsBackAllowed
        {
            get { return false; }
        }

        public override bool IsVisible { get { return true; } }

        public override IEnumerable<ButtonItem> AddButtons
        {
            get {
                yield return _SaveButton;
            }
        }

        protected override void OnLoaded()
        {
            // Prefills the stored name, which also sets the save button's enabled state through
            // the Customer setter.
            Customer = CompanyNameUI.ReadCompanyName();
        }
    }
}
