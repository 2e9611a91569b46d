/*
 * Kinds of executable file format, with NotExecutable as the default 0.
 */
namespace Alvovio.Diag.Framework
{
	public enum ExecutableFileType
	{
		NotExecutable,
		DosExecutableMZ,
		DosExecutableNE,
		WindowsConsoleOrBatch,
		WindowsExecutablePE,
		UnixExecutable
	}
}
