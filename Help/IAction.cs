/*
 * Run contracts without an argument and with one typed argument.
 */
namespace Alvovio.Help
{
	public interface IAction 
	{
		void Run();
	}

	public interface IAction<T>
	{
		void Run(T arg);
	}
}
