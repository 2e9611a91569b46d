/*
 * Exception report kinds; CaughtException is an alias of ExceptionCaught.
 */
namespace Alvovio.Help
{
	public enum ExceptionReportType
	{
		ExceptionCaught,
		UncaughtException,
		CaughtException = ExceptionCaught,
	}
}
