/*
 * Reads a .7z archive with SharpCompress and writes additions through a zip writer on the same
 * path. Each read method (ExtractFile, ExtractFile1, ListPackedFiles) opens the archive anew and
 * disposes it before returning, so no archive handle is kept between reads. The add methods share
 * the single ZipArchive held in _zip. Failures are caught and become a false, null or default
 * return, with the text left in ExceptionMessage. Entry names are reported with backslashes, and
 * ExtractFile matches against that form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Help;
using Alvovio.Help.DC;
using SharpCompress.Archives.SevenZip;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// IArchive over a .7z file, read through SharpCompress. The archive is opened for each read
	/// and closed after it. Files are added in zip format, the format of the reports it saves
	/// (.sdbz), through one zip writer.
	/// </summary>
	public class St7z : IArchive
	{
		private readonly string _archivePath;
		/// <summary>
		/// Created by the first Add call and reused by every later add on this instance.
		/// </summary>
		private ZipArchive _zip;

		public St7z(string archivePath)
		{
			_archivePath = archivePath;
		}

		/// <summary>
		/// Set by each catch block and, after every add, overwritten with the zip writer's own
		/// message; a successful read leaves the previous value in place.
		/// </summary>
		public string ExceptionMessage { get; set; }

		public uint AddFiles(string[] file_paths, string[] file_paths_in_archive, ProgressCallbackFn fn = null, SystemView view = SystemView.Default)
		{
			return Add(zip => zip.AddFiles(file_paths, file_paths_in_archive, fn, view));
		}

		public uint AddDirectoryTree(string dir_path, string dir_path_in_archive, ProgressCallbackFn fn = null)
		{
			return Add(zip => zip.AddDirectoryTree(dir_path, dir_path_in_archive, fn));
		}

		public bool AddFile(string file_path, string file_path_in_archive, ProgressCallbackFn fn = null, SystemView view = SystemView.Default)
		{
			return Add(zip => zip.AddFile(file_path, file_path_in_archive, fn, view));
		}

		/// <summary>
		/// Every add runs through here: the writer is created on first use, the action runs, and
		/// the writer's message is copied. An exception gives default(T), so 0 from the uint
		/// methods and false from AddFile, with the message prefixed "Add() Exception - ".
		/// </summary>
		private T Add<T>(Func<ZipArchive, T> add)
		{
			try {
				_zip = _zip ?? new ZipArchive(_archivePath);
				T result = add(_zip);
				ExceptionMessage = _zip.ExceptionMessage;
				return result;
			}
			catch (Exception e) {
				ExceptionMessage = "Add() Exception - " + e.Message;
				return default(T);
			}
		}

		/// <summary>
		/// Matches the names ListPackedFiles gives, exactly and case-sensitively; false when no entry
		/// matches. fn gets (bytes written, entry size); when it returns false extraction stops and
		/// false is returned.
		/// </summary>
		public bool ExtractFile(string file_path_in_archive, string destination_file_path, ProgressCallbackFn fn = null)
		{
			try {
				using (SevenZipArchive archive = SevenZipArchive.Open(_archivePath)) {
					// Entries are scanned in archive order and the first file entry whose
					// backslash name equals the argument is extracted; a later entry with the same
					// name is never reached.
					foreach (SevenZipArchiveEntry e in archive.Entries) {
						if (e.IsDirectory || EntryName(e) != file_path_in_archive)
							continue;

						using (Stream input = e.OpenEntryStream())
						using (FileStream fs = File.Create(destination_file_path)) {
							byte[] buffer = new byte[81920];
							ulong pos = 0;
							int read;
							while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
								fs.Write(buffer, 0, read);
								pos += (ulong)read;
								// fn runs after each chunk with the running total and the
								// uncompressed size, e.g. 81920, 163840, 200000 for a 200000-byte
								// entry read in full buffers. On a false the partly written
								// destination file stays on disk.
								if (fn != null && !fn(pos, (ulong)e.Size))
									return false;
							}
						}
						return true;
					}
				}
			}
			catch (Exception e) {
				ExceptionMessage = "ExtractFile() Exception - " + e.Message;
				ConsoleExtensions.Log(DebugLog.Current, e.StackTrace);
				return false;
			}
			// Reached when no entry matches; ExceptionMessage is not set in that case.
			return false;
		}

		public bool ExtractFile1(string destination_file_path)
		{
			try {
				// An empty destination extracts relative to the current folder. Each entry path is
				// checked against this absolute base, so keys with ".." or a rooted key, which
				// Path.Combine returns unchanged, are skipped when they land outside it.
				string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(destination_file_path) ? "." : destination_file_path);
				using (SevenZipArchive archive = SevenZipArchive.Open(_archivePath)) {
					foreach (SevenZipArchiveEntry e in archive.Entries) {
						string entryPath = Path.Combine(destination_file_path, e.Key);
						if (!IsInsideFolder(baseFolder, entryPath))
							continue;

						if (e.IsDirectory) {
							Directory.CreateDirectory(entryPath);
							continue;
						}

						// Parent folders are made here because a file entry may come before, or
						// without, its folder entry.
						string directory = Path.GetDirectoryName(entryPath);
						if (!Directory.Exists(directory))
							Directory.CreateDirectory(directory);

						using (Stream input = e.OpenEntryStream())
						using (FileStream fs = File.Create(entryPath)) {
							input.CopyTo(fs);
						}
					}
				}
				// True even when some entries were skipped by the folder check.
				return true;
			}
			catch (Exception e) {
				ExceptionMessage = "ExtractFile1() Exception - " + e.Message;
				ConsoleExtensions.Log(DebugLog.Current, e.StackTrace);
				return false;
			}
		}

		private static bool IsInsideFolder(string baseFolder, string path)
		{
			string fullPath = Path.GetFullPath(path);
			// The separator is appended so that a sibling such as C:\out2 does not pass as inside
			// C:\out; case is ignored in the comparison.
			string root = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public bool ListPackedFiles(out List<IZipFileInfo> items)
		{
			try {
				// On failure items is null; otherwise it lists every entry, folders included.
				items = new List<IZipFileInfo>();
				using (SevenZipArchive archive = SevenZipArchive.Open(_archivePath)) {
					foreach (SevenZipArchiveEntry e in archive.Entries) {
						items.Add(Info(e));
					}
				}
			}
			catch (Exception e) {
				ExceptionMessage = "ListPackedFiles() Exception - " + e.Message;
				items = null;
				return false;
			}
			return true;
		}

		public List<string> GetPaths(List<IZipFileInfo> file_list)
		{
			// Collects one folder per entry: a folder entry gives its own name and a file its
			// parent, "" for a top-level file. For "a\x.txt", "A\y.txt" and folder "d" the result
			// holds one spelling of "a", then "d".
			string[] paths = new string[file_list.Count];

			int i = 0;
			foreach (IZipFileInfo file in file_list) {
				if ((file.attrib & FileAttributes.Directory) == FileAttributes.Directory)
					paths[i] = file.filename;
				else
					paths[i] = Path.GetDirectoryName(file.filename);
				i++;
			}

			// Sorting case-insensitively puts names that differ only in case next to each other,
			// so the loop below needs to compare only with the previous one.
			Array.Sort(paths, (a, b) => a.ToLowerInvariant().CompareTo(b.ToLowerInvariant()));

			List<string> returnList = new List<string>();

			string prevFolder = null;
			foreach (string path in paths) {
				if (path.ToLowerInvariant() != prevFolder) {
					prevFolder = path.ToLowerInvariant();
					returnList.Add(path);
				}
			}

			return returnList;
		}

		/// <summary>
		/// Entry names use '\\' between folders, as callers test for it (ReportFile takes a name with
		/// '\\' to be in a folder).
		/// </summary>
		private static string EntryName(SevenZipArchiveEntry e)
		{
			return e.Key.Replace('/', '\\');
		}

		/// <summary>
		/// IZipFileInfo of one 7z entry.
		/// </summary>
		private static IZipFileInfo Info(SevenZipArchiveEntry e)
		{
			// Attrib is null when the archive stores none. A folder gets the Directory flag even
			// if its stored attributes lack it, which GetPaths relies on. Missing times become
			// DateTime.MinValue.
			var attrib = (FileAttributes)(e.Attrib ?? 0);
			return new ZipFileInfo
			{
				entrySize = (uint)e.CompressedSize,
				attrib = e.IsDirectory ? attrib | FileAttributes.Directory : attrib,
				fileSize = (ulong)e.Size,
				packedSize = (ulong)e.CompressedSize,
				cTime = e.CreatedTime ?? DateTime.MinValue,
				aTime = e.LastAccessedTime ?? DateTime.MinValue,
				mTime = e.LastModifiedTime ?? DateTime.MinValue,
				filename = EntryName(e),
			};
		}
	}
}
