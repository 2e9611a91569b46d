using System.Reflection;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// The program's own settings on top of the help library's.
	/// </summary>
	public class BrileRoProperties : SymHelpProperties
	{
		public static new BrileRoProperties Current { get { return SymHelpProperties.Current as BrileRoProperties; } }

		public string Version { get; set; }
		public bool IsDebugMode { get; set; }

		public BrileRoProperties(CmdLine cmdLine) : base(cmdLine)
		{
			Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
