/*
 * Archive contract: add single files, files from parallel arrays or a whole directory tree,
 * extract one entry and list entries. Adding and extracting take an optional progress callback;
 * results come back as bool or uint, and ExceptionMessage exposes a message string.
 */
using System.Collections.Generic;

using Alvovio.Help.DC;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
	public interface IArchive
	{
		bool AddFile(string file_path, string file_path_in_archive = null, ProgressCallbackFn fn = null, SystemView view = SystemView.Default);
		uint AddFiles(string[] file_paths, string[] file_paths_in_archive, ProgressCallbackFn fn = null, SystemView view = SystemView.Default);
		uint AddDirectoryTree(string dir_path, string dir_path_in_archive, ProgressCallbackFn fn = null);
		bool ExtractFile(string file_path_in_archive, string destination_file_path, ProgressCallbackFn fn = null);
		bool ListPackedFiles(out List<IZipFileInfo> items);
		string ExceptionMessage { get; }
	}
}
