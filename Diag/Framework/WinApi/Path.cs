/*
 * Wraps Shlwapi routines that split arguments off a path or strip its quotes, and adds a managed
 * splitter that breaks a command line into a file path and arguments.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.WinApi
{

	public static class Path

		{
			[DllImport("Shlwapi.dll", EntryPoint="PathGetArgs", SetLastError=true, CharSet=CharSet.Auto)]
			private static extern IntPtr PathGetArgsPtr(IntPtr path);

			public static string PathGetArgs([In] string path)
			{
				// The native call returns a pointer into this buffer, so the arguments are copied
				// to a managed string before the finally block frees it. Null comes back only for
				// a zero pointer.
				IntPtr buf = Marshal.StringToHGlobalAuto(path);
				try
				{
					IntPtr args = PathGetArgsPtr(buf);
					return args == IntPtr.Zero ? null : Marshal.PtrToStringAuto(args);
				}
				finally
				{
					Marshal.FreeHGlobal(buf);
				}
			}

			[DllImport("Shlwapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
			public static extern void PathRemoveArgs([In] [Out] StringBuilder path);

			[DllImport("Shlwapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
			public static extern void PathUnquoteSpaces([In] [Out] StringBuilder path);

			public static bool SplitFileCmdLine(string CmdLine, out string FilePath, out string Args)
			{
				FilePath = "";
				Args = "";
				if (string.IsNullOrEmpty(CmdLine))
					return true;

				string searchStr = " ";
				int startIndex = 0;
				// Example: for "C:\a b\x.exe" -v (quotes included), the search for the closing
				// quote starts at index 1 and finds it at 13, giving FilePath C:\a b\x.exe and
				// Args " -v" with its leading space. An unquoted a.exe -v splits at the first
				// space into a.exe and -v. The method always returns true.
				if (CmdLine.StartsWith("\""))
				{
					searchStr = "\"";
					startIndex = 1;
				}

				int index = CmdLine.IndexOf(searchStr, startIndex);
				if (index == -1)
					FilePath = CmdLine;
				else
				{
					FilePath = CmdLine.Substring(0, index);
					if (index + 1 < CmdLine.Length)
						Args = CmdLine.Substring(index + 1);
				}
				if (searchStr.Equals("\""))
					FilePath = FilePath.Replace("\"", "");
				return true;
			}

			public static string UnquoteSpaces(string filePath)
			{
				StringBuilder str = new StringBuilder(filePath);
				// The native call edits the builder in place.
				PathUnquoteSpaces(str);
				return string.Copy(str.ToString());
			}
		}
}
