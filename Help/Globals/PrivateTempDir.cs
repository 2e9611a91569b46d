using System.Diagnostics;
using System.IO;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// This process's own folder under the user temp folder, named by the process id.
	/// </summary>
	public class PrivateTempDir
	{
		public string Path { get; private set; }

		public PrivateTempDir()
		{
			Path = DirOf(Process.GetCurrentProcess().Id);
			Directory.CreateDirectory(Path);
		}

		static string DirOf(int pid)
		{
			return System.IO.Path.Combine(OsProperties.Current.UserTempPath, "BrileRo" + pid);
		}

		/// <summary>
		/// Moves the files that the process pid left in its private folder into this one, after a
		/// relaunch; a file already here is kept.
		/// </summary>
		public void MovePrivateTempFiles(int pid)
		{
			string from = DirOf(pid);
			if (from == Path || !Directory.Exists(from))
				return;
			foreach (string file in Directory.GetFiles(from)) {
				string dest = System.IO.Path.Combine(Path, System.IO.Path.GetFileName(file));
				if (!File.Exists(dest))
					File.Move(file, dest);
			}
		}
	}
}
