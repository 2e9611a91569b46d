/*
 * One parameterless method, PostRebootCleanup, for types to implement.
 */
namespace Alvovio.Help
{
	public interface IPostRebootCleanup
	{
		void PostRebootCleanup();
	}
}
