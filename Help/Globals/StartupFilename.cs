using System;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// One name per run, fixed at start-up, so the report database and its logs share it.
	/// </summary>
	public static class StartupFilename
	{
		public static readonly string NameDateTimeId = "BrileRo_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
	}
}
