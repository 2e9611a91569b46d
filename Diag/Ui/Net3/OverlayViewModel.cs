/*
 * A view model for overlay controls that allows exit by default and, when closed, asks the running
 * app to remove it as the current overlay.
 */
namespace Alvovio.Diag.Ui.Net3
{
	public class OverlayViewModel<T> : UserControlViewModel<T>, IOverlayViewModel where T: System.Windows.Controls.UserControl
	{
		public OverlayViewModel()
		{
		}

		public OverlayViewModel(T control)
			: base(control)
		{
		}

		public virtual bool ConfirmExit()
		{
			return true;
		}

		protected override void OnClosed()
		{
			AppUi3 app = AppUi3.Current;
			if (app != null)
			{
				app.CloseOverlay(this);
			}
		}
	}
}
