/*
 * Effort levels numbered 0 to 4, NotUsed through High.
 */
namespace Alvovio.Diag.Document
{
	public enum LevelOfEffort
	{
		NotUsed,
		NotAvailable,
		Low,
		Medium,
		High
	}
}
