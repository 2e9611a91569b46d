/*
 * One parameterless hook, BeforeDisplay, for a type to implement.
 */
namespace Alvovio.Diag.Document
{
	public interface IBeforeDisplay
	{
		void BeforeDisplay();
	}
}
