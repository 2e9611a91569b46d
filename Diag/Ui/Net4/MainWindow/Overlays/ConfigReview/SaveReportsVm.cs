/*
 * Wizard page that saves the proactive service's Word document under the customer name the user
 * enters. The save button stays disabled until Customer is non-empty. Its command stores the name
 * with CompanyNameUI and then takes one of two save paths, depending on whether SdPsDocRowId is
 * zero. Errors from either path are shown in a message box and leave the wizard on this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Document;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;
using Table = Alvovio.Diag.Document.Table;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	class SaveReportsVm : WizardPageVM<SaveReports>
	{
		private readonly ProactiveServiceTabVm _ProactiveServiceTabVm;

		internal SaveReportsVm(WizardStep step, ProactiveServiceTabVm proactiveServiceTabVm) 
			: base(step)
		{
			_ProactiveServiceTabVm = proactiveServiceTabVm;

			SetSaveButtonCmd();
		}

		public override bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public override bool IsBackAllowed
		{
			get
			{
				return false;
			}
		}

		public override IEnumerable<ButtonItem> AddButtons
		{
			get
			{
				yield return _SaveButton;
			}
		}

		public string Customer
		{
			get
			{
				return _Customer;
			}
			set
			{
				_Customer = value;
				// OnLoaded assigns the stored name through this setter, so a previously saved
				// company name enables the button at once.
				_SaveButton.Enabled = !string.IsNullOrEmpty(value);
				OnPropertyChanged("Customer");
			}
		}
		private string _Customer;

		private ButtonItem _SaveButton = new ButtonItem()
		{
			Label = "CreateWordDoc_LT",
			Default = true,
			Enabled = false
		};

		protected override void OnLoaded()
		{
			Customer = CompanyNameUI.ReadCompanyName();
		}

		private void SetSaveButtonCmd()
		{
			_SaveButton.Command = new RelayCommand(o =>
			{
				CompanyNameUI.WriteCompanyName(Customer);

				// A zero row id selects the LoadPsDocument route; any other id works on the
				// SdPsDoc object directly.
				if (_ProactiveServiceTabVm.ProactiveService.SdPsDocRowId == 0)
					SavePsWordDoc();
				else
					SavePsWordDoc2();
			});
		}

		private void SavePsWordDoc()
		{
			try
			{
				var wordDoc = _ProactiveServiceTabVm.LoadPsDocument(Framework.PsDoc.Display.SaveProWebExported);
				if (wordDoc == null)
					return;

				// The wizard advances only when SaveBCSPremiereDocument reports success; a null
				// document or a false result leaves the page open.
				if (ProactiveServicesPage.SaveBCSPremiereDocument(wordDoc))
					Wizard.MoveNext();
			}
			catch (Exception ex)
			{
				LtMessageBox.Show(Framework.LtString.Format("CreateWordDocError_LT", ex.Message));
			}
		}

		private void SavePsWordDoc2()
		{
			try
			{
				if (_ProactiveServiceTabVm.SdPsDoc == null)
					return;

				string file;
				if (!ProactiveServicesPage.GetSaveFilename(out file))
					return;

				_ProactiveServiceTabVm.SdPsDoc.Company = Customer;

				// The CustomerSiteContacts table of the SaveProWebExported2 display takes the
				// customer as its Title alongside the document's Company, and the wizard advances
				// once the dialog returns, whatever its result.
				var customerTable = _ProactiveServiceTabVm.SdPsDoc.Find<Table>(Document.Display.SaveProWebExported2)
					.Where(p => p.Id == "CustomerSiteContacts")
					.Select(p => p)
					.FirstOrDefault();
				if (customerTable != null)
					customerTable.Title = Customer;

				new CreateWordDocVM(_ProactiveServiceTabVm.SdPsDoc, Document.Display.SaveProWebExported2, file).ShowDialog();
				Wizard.MoveNext();
			}
			catch (Exception ex)
			{
				LtMessageBox.Show(Framework.LtString.Format("CreateWordDocError_LT", ex.Message));
			}
		}
		
	}
}
