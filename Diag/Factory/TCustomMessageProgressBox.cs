/*
 * Message box that can also update its text and show progress.
 */
namespace Alvovio.Diag.Factory
{
	public interface TCustomMessageProgressBox : TCustomMessageBox
	{
		void UpdateText(string text);
		void ShowProgressBar();
		void ProgressChanged(int progress);
		void ProgressChanged(int progress, int maxValue);
	}
}
