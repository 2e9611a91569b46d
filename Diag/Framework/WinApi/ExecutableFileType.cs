namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// Kind of executable a file is, as Executable.ExecutableFileType tells it.
	/// </summary>
	public enum ExecutableFileType
	{
		None,
		Dos,
		Ne,
		ConsolePE,
		WindowsPE,
	}
}
