using System;
using System.IO;
using System.Reflection;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Adds version and checksum verification on the loading of an assembly using the standard routines defined
	/// int he VerifiedAssembly class. This is not required to use; verification only takes place when a
	/// verification submodule has been set as Current.
	/// </summary>
	public abstract class VerifiedAssembly
	{
		/// <summary>
		/// Loads the file filename in the executing directory.
		/// </summary>
		public static Assembly LoadFileInExeDir(string filename)
		{
			// The combined path contains a separator, so NormalizeExtension does not prefix the
			// directory a second time.
			return LoadFile(Path.Combine(ExecutionDir, filename));
		}

		/// <summary>
		/// Loads the file filename in the executing directory.
		/// </summary>
		public static Assembly LoadFromExeDir(string filename)
		{
			return LoadFrom(Path.Combine(ExecutionDir, filename));
		}

		/// <summary>
		/// Loads the /path/filename according to the current security policy.
		/// </summary>
		/// <param name="path">Path and filename to check/load.</param>
		/// <returns></returns>
		public static Assembly LoadFile(string path)
		{
			path = NormalizeExtension(path);
			// Verify runs before the load, so a derived Verify can stop the load by throwing.
			if (Current != null)
				Current.Verify(path);

			// Assembly.LoadFile and Assembly.LoadFrom place the assembly in different load
			// contexts, which affects how its dependencies are resolved.
			return Assembly.LoadFile(path);
		}

		/// <summary>
		/// Loads the /path/filename according to the current security policy.
		/// </summary>
		/// <param name="path">Path and filename to check/load.</param>
		/// <returns></returns>
		public static Assembly LoadFrom(string path)
		{
			path = NormalizeExtension(path);
			if (Current != null)
				Current.Verify(path);

			return Assembly.LoadFrom(path);
		}

		static string NormalizeExtension(string path)
		{
			try {
				// A bare name with no slash or backslash is taken relative to ExecutionDir.
				if (!path.Contains("/") && !path.Contains("\\"))
					path = Path.Combine(ExecutionDir, path);

				if (File.Exists(path))
					return path;

				// Tries the path as given, then with ".dll", then with ".exe". For example,
				// "Reports" resolves to "Reports.dll" if that file exists.
				var m = path + ".dll";
				if (File.Exists(m))
					return m;

				m = path + ".exe";
				if (File.Exists(m))
					return m;


			}
			catch{}
			// If nothing matches or an exception occurs, the path is returned as built so far, and
			// the load call then reports the failure.
			return path;
		}

		/// <summary>
		/// Gets or sets the current component verification submodule that will validate all input components.
		/// </summary>
		protected static VerifiedAssembly Current { get; set; }

		/// <summary>
		/// Verifies the specified path.
		/// </summary>
		/// <param name="path">The path.</param>
		protected virtual void Verify(string path)
		{

		}

		/// <summary>
		/// Contains the current execution directory. This is the executing code assembly location
		/// directory name.
		/// </summary>
		public static string ExecutionDir
		{
			// This is the folder of this library's assembly, which need not be the folder of the
			// running executable.
			get { return Path.GetDirectoryName(typeof(VerifiedAssembly).Assembly.Location); }
		}
	}
}
