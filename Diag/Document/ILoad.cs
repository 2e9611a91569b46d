/*
 * Lets an object add itself to a Load through AddTo.
 */
namespace Alvovio.Diag.Document
{
	public interface ILoad
	{
		void AddTo(Load load);
	}
}
