using System.IO;

using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	/// <summary>
	/// Copies a database shipped beside the program (Source, a file name) to Destination. When
	/// Source is missing, the shipped databases that are missing there (the report template
	/// DalreLinTables.SdDb and the language database SdLang.SdDb) are first made from the
	/// program's table classes by CreateDb. A Destination that another run holds is not
	/// overwritten (see Copy).
	/// </summary>
	public class CopyDatabase : ICopyDatabase
	{
		public string Source { get; set; }
		public string Destination { get; set; }

		public void Copy()
		{
			string dir = SymHelpProperties.Current.ExecutionDir;
			string source = Path.Combine(dir, Source);
			if (!File.Exists(source))
				CreateShippedDatabases(dir);
			// Another run started in the same second holds a database of that name: this run's
			// copy takes its process (and app domain) id into the name, so neither overwrites the other's.
			try { new FileStream(Destination, FileMode.CreateNew).Dispose(); }
			catch (IOException) {
				string id = System.Diagnostics.Process.GetCurrentProcess().Id + "." + System.AppDomain.CurrentDomain.Id;
				Destination = Path.ChangeExtension(Destination, "." + id + Path.GetExtension(Destination));
			}
			File.Copy(source, Destination, true);
		}

		/// <summary>
		/// Made in a folder of their own, so that a shipped database that exists is never
		/// replaced.
		/// </summary>
		static void CreateShippedDatabases(string dir)
		{
			string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(temp);
			try
			{
				CreateDb.CreateShippedDatabases(typeof(CopyDatabase).Assembly.Location, temp);
				foreach (string file in Directory.GetFiles(temp, "*.SdDb"))
				{
					string target = Path.Combine(dir, Path.GetFileName(file));
					if (!File.Exists(target))
						File.Copy(file, target);
				}
			}
			finally
			{
				Directory.Delete(temp, true);
			}
		}
	}
}
