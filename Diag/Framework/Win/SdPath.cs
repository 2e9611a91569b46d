using System;
using System.IO;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// Folder and file-name helpers for places the user picks (copy targets, the desktop).
	/// </summary>
	public static class SdPath
	{
		/// <summary>Creates the folder and any missing parents; false when that fails.</summary>
		public static bool CreateDirPath(string dir_path)
		{
			try {
				Directory.CreateDirectory(dir_path);
				return true;
			}
			catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// The path of file_name in dir, made unique when a file of that name is there already:
		/// "name (2).ext", "name (3).ext", ...
		/// </summary>
		public static string ResolveCollision(string dir, string file_name)
		{
			string path = Path.Combine(dir, file_name);
			string name = Path.GetFileNameWithoutExtension(file_name);
			string ext = Path.GetExtension(file_name);
			for (int n = 2; File.Exists(path) || Directory.Exists(path); n++) {
				path = Path.Combine(dir, string.Format("{0} ({1}){2}", name, n, ext));
			}
			return path;
		}
	}
}
