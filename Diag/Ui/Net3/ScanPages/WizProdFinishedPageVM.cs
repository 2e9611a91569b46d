/*
 * Backs the last page of the WizProd wizard, which shows a single Close button that closes the
 * scan dialog; the page is always visible, and Back and Cancel are not offered.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	class WizProdFinishedPageVM : ScanStepPageVM<WizProdFinishedPage>
	{
		private readonly ButtonItem[] _Buttons;
		public WizProdFinishedPageVM()
		{
			_Buttons = new[]
				{
					new ButtonItem
					{
						// NextButtonLabel returns the same key, so the Close wording is used in
						// both places.
						Label = "Close_LT",
						Command = new RelayCommand(o => ScanDialog.Close(this))
					}
				};
		}

		public override IEnumerable<ButtonItem> AddButtons
		{
			get
			{
				return _Buttons;
			}
		}

		public override bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public override string NextButtonLabel
		{
			get
			{
				return "Close_LT";
			}
		}

		public override bool IsBackAllowed
		{
			get
			{
				return false;
			}
		}

		public override bool IsCancelShown
		{
			get
			{
				return false;
			}
		}
	}
}
