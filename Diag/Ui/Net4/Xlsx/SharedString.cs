/*
 * Pairs an integer Id with a PixelWidth; both default to zero.
 */
namespace Alvovio.Diag.Ui.Net4.Xlsx
{
	public struct SharedString
	{
		public int Id;
		public int PixelWidth;
	}
}
