/*
 * One parameterless hook, BeforeSerialize, for a type to implement.
 */
namespace Alvovio.Diag.Document
{
	public interface IBeforeSerialize
	{
		void BeforeSerialize();
	}
}
