/*
 * Empty abstract base; its protected constructor allows only subclasses.
 */
namespace Alvovio.Help.Cmds
{
	public abstract class CmdShared
	{
		protected CmdShared() {}
	}
}
