using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.WinApi;
using WIN32_FIND_DATA = Alvovio.Diag.Framework.WinApi.FileSystem.WIN32_FIND_DATA;

namespace Alvovio.Diag.Os
{
	public class LongPath
	{
		internal static class __count
		{
			public static long GetPrefix = 0;
			public static long GetVolume = 0;
			public static long GetDirectory = 0;
			public static long GetDirectory_NoPrefix = 0;
			public static long GetFilename = 0;
			public static long GetFileTitle = 0;
			public static long GetFileExtension = 0;
			public static long GetPathParts = 0;
			public static long NormalizeSeparators = 0;
			public static long IsRoot = 0;
			public static long IsRootOrShare = 0;
			public static long Prefix = 0;
			public static long TrimPrefix = 0;
			public static long HasPrefix = 0;
			public static long HasVolume = 0;
			public static long Wow64Redirect = 0;
			public static long Wow64RedirectCandidate = 0;
			public static long ReverseWow64Redirect = 0;
			public static long ReverseWow64RedirectCandidate = 0;
			public static long ResolveSysnative = 0;
			public static long GetCanonicalPath_1 = 0;
			public static long GetCanonicalPath_2 = 0;
			public static long GetCanonicalPath_3 = 0;
			public static long GetCanonicalPath_4 = 0;
			public static long GetFileInfo = 0;
			public static long GetDirectoryInfo = 0;
			public static long GetShortFilename = 0;
			public static long IsInSystem32 = 0;
			public static long IsInSysWow64 = 0;
			public static long IsDirectChildOfSysWow64 = 0;
			public static long GetSystem32Path = 0;
			public static long ReadFileContents = 0;

			public static long _GetVolume = 0;
			public static long _GetDirectory = 0;
			public static long _HasVolume = 0;
			public static long _NormalizeSeparators = 0;
			public static long _IsUncRooted = 0;
			public static long _IsUncRoot = 0;
			public static long _IsUncShare = 0;
			public static long _GetPathParts = 0;
			public static long _IsVolumeRooted = 0;
			public static long _IsVolumeRoot = 0;
			public static long _TrimPrefix = 0;
			public static long _GetFileInfo = 0;
			public static long _Canonicalize = 0;
			public static long _InitWindir = 0;
			public static long _InitWow64RedirectTable = 0;
			public static long _AddWow64Redirect = 0;

			public static void ShowStats()
			{
				SdMessageBox.Show(
					"LongPath performance (public methods):" +
					"\n GetPrefix: " + GetPrefix +
					"\n GetVolume: " + GetVolume +
					"\n GetDirectory: " + GetDirectory +
					"\n GetDirectory_NoPrefix: " + GetDirectory_NoPrefix +
					"\n GetFilename: " + GetFilename +
					"\n GetFileTitle: " + GetFileTitle +
					"\n GetFileExtension: " + GetFileExtension +
					"\n GetPathParts: " + GetPathParts +
					"\n NormalizeSeparators: " + NormalizeSeparators +
					"\n IsRoot: " + IsRoot +
					"\n IsRootOrShare: " + IsRootOrShare +
					"\n Prefix: " + Prefix +
					"\n TrimPrefix: " + TrimPrefix +
					"\n HasPrefix: " + HasPrefix +
					"\n HasVolume: " + HasVolume +
					"\n Wow64Redirect: " + Wow64Redirect +
					"\n Wow64RedirectCandidate: " + Wow64RedirectCandidate +
					"\n ReverseWow64Redirect: " + ReverseWow64Redirect +
					"\n ReverseWow64RedirectCandidate: " + ReverseWow64RedirectCandidate +
					"\n ResolveSysnative: " + ResolveSysnative +
					"\n GetCanonicalPath_1: " + GetCanonicalPath_1 +
					"\n GetCanonicalPath_2: " + GetCanonicalPath_2 +
					"\n GetCanonicalPath_3: " + GetCanonicalPath_3 +
					"\n GetCanonicalPath_4: " + GetCanonicalPath_4 +
					"\n GetFileInfo: " + GetFileInfo +
					"\n GetDirectoryInfo: " + GetDirectoryInfo +
					"\n GetShortFilename: " + GetShortFilename +
					"\n IsInSystem32: " + IsInSystem32 +
					"\n IsInSysWow64: " + IsInSysWow64 +
					"\n IsDirectChildOfSysWow64: " + IsDirectChildOfSysWow64 +
					"\n GetSystem32Path: " + GetSystem32Path +
					"\n ReadFileContents: " + ReadFileContents);

				SdMessageBox.Show(
					"LongPath performance (private methods):" +
					"\n _GetVolume: " + _GetVolume +
					"\n _GetDirectory: " + _GetDirectory +
					"\n _HasVolume: " + _HasVolume +
					"\n _NormalizeSeparators: " + _NormalizeSeparators +
					"\n _IsUncRooted: " + _IsUncRooted +
					"\n _IsUncRoot: " + _IsUncRoot +
					"\n _IsUncShare: " + _IsUncShare +
					"\n _GetPathParts: " + _GetPathParts +
					"\n _IsVolumeRooted: " + _IsVolumeRooted +
					"\n _IsVolumeRoot: " + _IsVolumeRoot +
					"\n _TrimPrefix: " + _TrimPrefix +
					"\n _GetFileInfo: " + _GetFileInfo +
					"\n _Canonicalize: " + _Canonicalize +
					"\n _InitWindir: " + _InitWindir +
					"\n _InitWow64RedirectTable: " + _InitWow64RedirectTable +
					"\n _AddWow64Redirect: " + _AddWow64Redirect);
			}

		}

		////////////////////////////////////////////////////////////////////////
		// PUBLIC PATH INFORMATION FUNCTIONS


		// Gets a "\\?\" or "\\?\UNC\" prefix if needed and the path maps to a local path
		// in the current system; otherwise returns an empty string.
		public static string GetPrefix(string path)
		{
			// The result is the prefix already present on the path, never a new one; bare paths
			// always get "". Both "\??\" and "\\?\" inputs yield the "\\?\" form.
			__count.GetPrefix++;
			if (HasPrefix(path))
			{
				// Characters 4..7 are "UNC\" for prefixed shares; "\\?\UNC\" alone (length 8) has
				// no host after it, so it counts as no usable prefix.
				if (path.Length >= 8 && path.Substring(4, 4).Equals("UNC\\", StringComparison.OrdinalIgnoreCase))
				{
					// Path is like \\?\UNC\hostname\C$\folder\filename.
					if (path.Length == 8)
					{
						return "";
					}
					else
					{
						return @"\\?\UNC\";
					}
				}
				else if (path.Length == 7 && path.Equals(@"\\?\UNC", StringComparison.OrdinalIgnoreCase))
				{
					// Path is like \\?\UNC.
					return "";
				}
				else if (path.Length > 4)
				{
					return @"\\?\";
				}
			}
			return "";
		}

		// Gets the volume portion of a path, which is the first two characters if
		// the path starts with something like "C:".  Otherwise returns an empty
		// string.
		public static string GetVolume(string path)
		{
			__count.GetVolume++;
			return _GetVolume(TrimPrefix(path));
		}

		// Gets the directory portion of a path.  Any trailing slash on the path
		// does not count as part of the directory name.  Returns an empty string
		// if the path does not *contain* a directory name (e.g. for root paths).
		public static string GetDirectory(string path)
		{
			__count.GetDirectory++;
			if (HasPrefix(path))
			{
				// Prefixed paths keep their separators as given; only bare paths get '/' turned
				// into '\'. The directory is re-prefixed, so "\\?\C:\a\b" gives "\\?\C:\a".
				return Prefix(_GetDirectory(_TrimPrefix(path)));
			}
			else
			{
				return _GetDirectory(_NormalizeSeparators(path));
			}
		}

		// Variant of GetDirectory that assumes there is no prefix on the path.
		internal static string GetDirectory_NoPrefix(string bare_path)
		{
			__count.GetDirectory_NoPrefix++;
			return _GetDirectory(bare_path);
		}

		// Gets the file portion of a path, which is everything after the last
		// directory component of the path.  If there are no path separators, the
		// string is returned unchanged.
		public static string GetFilename(string path)
		{
			__count.GetFilename++;
			if (path == null)
			{
				return null;
			}
			// Only '\' counts as a separator here, so callers with '/' must normalize first. Null
			// passes through as null.
			int loc = path.LastIndexOf('\\');
			if (loc >= 0)
			{
				return path.Substring(loc + 1);
			}
			return path;
		}

		// Gets the file title portion of a path, which is everything between
		// the last directory component of the path and the last period.  If there
		// is no period in the string, the whole filename portion is returned.
		public static string GetFileTitle(string path)
		{
			__count.GetFileTitle++;
			string filename = GetFilename(path);
			int loc = filename.LastIndexOf('.');
			// A dot at index 0 (".bashrc") or at the end ("a.") is not treated as an extension
			// separator, so the whole name is the title.
			if (loc <= 0 || loc == filename.Length - 1)
			{
				return filename;
			}
			return filename.Substring(0, loc);
		}

		// Gets the extension of a path.  The extension is any text that appears
		// after the last dot in the filename portion of the path.  Returns an empty string
		// if there is no extension.
		public static string GetFileExtension(string path)
		{
			__count.GetFileExtension++;
			string filename = GetFilename(path);
			if (filename == null)
			{
				return string.Empty;
			}
			int loc = filename.LastIndexOf('.');
			// Same dot rules as GetFileTitle; the returned extension keeps its dot, e.g. "x.txt"
			// gives ".txt".
			if (loc <= 0 || loc == filename.Length - 1)
			{
				return "";
			}
			return filename.Substring(loc);
		}

		// Returns a list of path components.
		public static List<string> GetPathParts(string path)
		{
			__count.GetPathParts++;
			return _GetPathParts(TrimPrefix(path));
		}

		// Convert all forward slashes to backslashes in path.  No hanlding of
		// prefixes; that's one of the reasons why this is public, but it returns
		// paths with prefixes unchanged.
		public static string NormalizeSeparators(string path)
		{
			__count.NormalizeSeparators++;
			if (HasPrefix(path))
			{
				return path;
			}
			// Prefixed paths are returned untouched because the "\\?\" form passes names through
			// without '/' conversion.
			return path.Replace('/', '\\');
		}

		// Returns true if path is the root of its volume (e.g. "C:\") or a UNC
		// path "\\?\server\" (the latter typically results when mapping C$ over
		// a network connection and attempting to enumerate the top level dirs
		// available).
		public static bool IsRoot(string path)
		{
			__count.IsRoot++;
			path = TrimPrefix(path);
			// UNC checks run on the trimmed path, so "\\?\UNC\server" becomes "\\server" before
			// testing.
			return _IsVolumeRoot(path) || _IsUncRoot(path);
		}

		// Returns true if path is the root of its volume (e.g. "C:\") or a UNC
		// path "\\server\" or a sharename "\\server\share".
		public static bool IsRootOrShare(string path)
		{
			__count.IsRootOrShare++;
			path = TrimPrefix(path);
			return _IsVolumeRoot(path) || _IsUncRoot(path) || _IsUncShare(path);
		}

		// Returns true if the path is UNC or volume rooted; this normally indicates
		// an absolute path but may also be relative root-path (e.g. "\path" or
		// "\path\file.txt"), since the .NET methods don't distinguish between
		// those and true absolute paths (which by the way are a rare and specialized
		// case in .NET paths).
		public static bool IsAbsolute(string path)
		{
			path = TrimPrefix(path);
			// "\path" is neither volume- nor UNC-rooted here, so it returns false despite the
			// wording above.
			return _IsVolumeRooted(path) || _IsUncRooted(path);
		}

		////////////////////////////////////////////////////////////////////////
		// PUBLIC PATH BUILDER FUNCTIONS


		// Return path + "\\" + filename, or if path is a volume root, just 
		// return path + filename.
		public static string Combine(string bare_path, string filename)
		{
		   // Only a three-character "C:\" already ends in a separator; any other path, including
		   // "C:", gets one inserted.
		   if (_IsVolumeRoot(bare_path) && bare_path.Length == 3)
		   {
			  return bare_path + filename;
		   }
		   else
		   {
			  return bare_path + @"\" + filename;
		   }
		}

		// Returns bare_path with a "\\?\" or "\\?\UNC\" prefix prepended.  Returns
		// an empty string if the path argument is null or empty.
		public static string Prefix(string bare_path)
		{
			__count.Prefix++;
			if (string.IsNullOrEmpty(bare_path))
			{
				return "";
			}
			if (_IsUncRooted(bare_path))
			{
				// The first '\' of "\\server\share" is dropped, e.g. "\\srv\s\f" becomes
				// "\\?\UNC\srv\s\f".
				return @"\\?\UNC" + bare_path.Substring(1);
			}
			else
			{
				return @"\\?\" + bare_path;
			}
		}

		// Removes the prefix from a prefixed path; returns unprefixed paths unchanged.
		public static string TrimPrefix(string path)
		{
			__count.TrimPrefix++;
			if (HasPrefix(path))
			{
				return _TrimPrefix(path);
			}
			else
			{
				return path;
			}
		}

		// Returns true if a path has been prefixed with "\\?\" to indicate long-name or
		// volume GUID handling.  (Volume GUID values are paths of the form
		// \\?\Volume{00000000-0000-0000-0000-000000000000}\ and are supported
		// using the same API as the long names.)
		public static bool HasPrefix(string path)
		{
			__count.HasPrefix++;
			// Both the NT object form "\??\" and the Win32 "\\?\" form count. A null path throws
			// here, and every caller that uses it inherits that.
			return path.StartsWith(@"\??\") || path.StartsWith(@"\\?\");
		}

		// Returns true if the first two characters of the path are something like a volume
		// specifier, e.g. "C:"; otherwise, returns false.  Paths like \\?\GLOBAL??\C: are handled correctly.
		public static bool HasVolume(string path)
		{
			__count.HasVolume++;
			return _HasVolume(TrimPrefix(path));
		}

		////////////////////////////////////////////////////////////////////////
		// WOW64 REDIRECT PATH FUNCTIONS
		//
		// These allow an application to determine how Windows would redirect a path
		// given the process's documented WOW64 Registry class.  They do not take
		// into account documented exceptions for the 64-bit native versions of some
		// files, nor do they take into account runtime modifications to the WOW64
		// Registry class.


		// Returns true if path is subject to WOW64 redirect, regardless of
		// whether the redirect target exists or whether 64-bit equivalents
		// are excpetions to the redirect configuration.  Updates the path
		// reference with the redirected path on a positive match.
		public static bool Wow64Redirect(ref string path)
		{
			__count.Wow64Redirect++;
			lock (_lock)
			{
				if (_wow64_table == null) { _InitWow64RedirectTable(); }
				foreach (KeyValuePair<string, string> entry in _wow64_table)
				{
					// A trailing '\' is appended so a path naming the folder itself, e.g.
					// "C:\Windows\System32", matches the key "...\System32\". Keys are
					// canonical-case and StartsWith is case-sensitive, so the path must be
					// canonical too.
					if ((path + "\\").StartsWith(entry.Key))
					{
						// A null value marks an exempt folder. The first match wins, so the
						// exemption entries must stay ahead of the general system32 entry in the
						// table.
						if (entry.Value == null)
							return false;

						// A path shorter than the key is the folder itself; its result is the
						// value without its trailing '\', e.g. "C:\Windows\SysWOW64".
						if (path.Length >= entry.Key.Length)
							path = entry.Value + path.Substring(entry.Key.Length);
						else
							path = entry.Value.Substring(0, entry.Value.Length - 1);
						return true;
					}
				}
				return false;
			}
		}

		// Returns the (possibly) redirected value of a canonical_path.
		public static string Wow64RedirectCandidate(string canonical_path)
		{
			__count.Wow64RedirectCandidate++;
			if (IsInSystem32(canonical_path))
			{
				// Pure prefix swap, no lookup: "C:\Windows\System32\x.dll" gives
				// "C:\Windows\SysWOW64\x.dll". Relies on _windir already set by IsInSystem32.
				return _syswow64 + canonical_path.Substring(_system32.Length);
			}
			return canonical_path;
		}

		// Returns true if path is a possible redirect target, regardless of
		// whether the source location exists or whether 64-bit equivalents
		// are excpetions to the redirect configuration.  Updates the path
		// reference with the base source path on a positive match.
		public static bool ReverseWow64Redirect(ref string path)
		{
			__count.ReverseWow64Redirect++;
			lock (_lock)
			{
				if (_wow64_table == null) { _InitWow64RedirectTable(); }
				string redir_path = null;
				foreach (KeyValuePair<string, string> pair in _wow64_table)
				{
					// Exempt entries have null values and are skipped. Several keys (system32,
					// sysnative) share a value, so the first one in table order is the one mapped
					// back to.
					if (pair.Value != null && (path + "\\").StartsWith(pair.Value))
					{
						if (path.Length >= pair.Value.Length)
							redir_path = pair.Key + path.Substring(pair.Value.Length);
						else
							redir_path = pair.Key.Substring(0, pair.Key.Length - 1);

						string temp = redir_path;
						// The candidate source is run forward again. If it falls under an exempt
						// folder, the forward redirect fails and the reverse match is rejected,
						// leaving path unchanged. The nested lock is allowed because Monitor locks
						// are reentrant.
						if (Wow64Redirect(ref temp))
						{
							// Redirect target will be the real path for this file.
							path = redir_path;
							return true;
						}
						return false;
					}
				}
				return false;
			}
		}

		// Returns the (possibly) redirected value of a canonical_path.
		public static string ReverseWow64RedirectCandidate(string canonical_path)
		{
			__count.ReverseWow64RedirectCandidate++;
			if (IsInSysWow64(canonical_path))
			{
				// Uses _syswow64, which is only set once IsInSysWow64 has initialised it above.
				return _system32 + canonical_path.Substring(_syswow64.Length);
			}
			return canonical_path;
		}

		// Converts a \\windir\sysnative\ path to the corresponding \\windir\system32
		// path.  Returns true if the conversion was done.
		public static bool ResolveSysnative(ref string path)
		{
			__count.ResolveSysnative++;
			lock (_lock)
			{
				if (_windir == null)
				{
					_InitWindir();
				}
				if (!_sysnative_checked)
				{
					FsData sysnative_info;
					// This probe runs only on the first call to this method, whichever method
					// initialised _windir.
					if (!GetFileInfo(_windir + "\\sysnative", out sysnative_info))
					{
						_sysnative_valid = true;
					}
					_sysnative_checked = true;
				}

				// 11 is the length of "\sysnative\"; the comparison ignores case for this segment
				// only. The rest of the path is re-canonicalized under system32.
				if (_sysnative_valid
					&& path.StartsWith(_windir + "\\")
					&& path.Length >= (_windir.Length + 11)
					&& path.Substring(_windir.Length, 11).ToLowerInvariant() == "\\sysnative\\")
				{
					path = GetCanonicalPath(_windir + "\\system32\\" + path.Substring(_windir.Length + 11));
					return true;
				}
				return false;
			}
		}


		////////////////////////////////////////////////////////////////////////
		// GET FILE/DIRECTORY INFO FUNCTIONS

		// Returns a case-corrected absolute path for local files and directories,
		// or all lowercase for nonlocal files/directories.  Long names are *not*
		// converted to 8.3 names (this would be silly when doing a round-trip
		// call to GetCanonicalPath methodically and it would waste time for no
		// good reason).
		public static string GetCanonicalPath(string path)
		{
			__count.GetCanonicalPath_1++;

			WIN32_FIND_DATA info = new WIN32_FIND_DATA();
			WinError error;
			// The error is discarded; a missing file still yields a path, with unseen parts in
			// lowercase.
			GetCanonicalPath(ref path, ref info, out error, false);
			return path;
		}

		// Variant of GetCanonicalPath(string) that also retrieves information
		// about the file.  If the path cannot be canonicalized because the file
		// does not exist, returns an empty FsData object.
		internal static string GetCanonicalPath(string path, out FsData info, bool disable_wow64 = false)
		{
			__count.GetCanonicalPath_2++;

			info = null;
			WIN32_FIND_DATA finddata = new WIN32_FIND_DATA();
			WinError error;
			GetCanonicalPath(ref path, ref finddata, out error, disable_wow64);
			if (error == WinError.SUCCESS)
			{
				info = new FsData(finddata);
			}
			else
			{
				// A failure still produces an FsData carrying the path and error, so info is never
				// null on return.
				info = new FsData(path, error);
			}
			return path;
		}



		// Computes a canonical path and also supplies related file information; returns
		// true if the supplied file was recovered successfully.  Path will be case-corrected
		// for all files and directories we have permission to see; for nonlocal paths
		// or paths we don't have permission to view, lowercase is used for all path
		// elements that are not seen.
		internal static bool GetCanonicalPath(ref string path, ref WIN32_FIND_DATA info, out WinError error, bool disable_wow64)
		{
			__count.GetCanonicalPath_4++;

			bool success = false;
			error = WinError.SUCCESS;
			// A prefixed path only has its prefix trimmed; '.' and '..' are resolved only for bare
			// paths.
			path = _Canonicalize(path);
			List<string> parts = _GetPathParts(path);
			if (parts.Count > 0)
			{
				bool root = true;
				string test_path = "";
				if (_IsVolumeRooted(path))
				{
					string fullpath = "";
					foreach (string part in parts)
					{
						if (root)
						{
							root = false;
							// The drive part is uppercased and never looked up, e.g. "c:" becomes
							// "C:".
							test_path = part.ToUpperInvariant();
							fullpath = @"\\?\" + part;
						}
						else
						{
							fullpath = fullpath + @"\" + part;
							error = WinError.SUCCESS;
							// Each step looks up the growing prefixed path, so every component
							// gets its on-disk case from FindFirstFile.
							WinError err = _GetFileInfo(fullpath, ref info, disable_wow64);
							if (err == WinError.SUCCESS)
							{
								// The returned success reflects only the last component looked up.
								test_path = test_path + @"\" + info.cFileName;
								success = true;
							}
							else if (err == WinError.FILE_NOT_FOUND || err == WinError.PATH_NOT_FOUND)
							{
								// A missing component keeps its lowercased text and makes the
								// result false unless a later component is found.
								error = err;
								test_path = test_path + @"\" + part.ToLowerInvariant();
								success = false;
							}
							else
							{
								// Other errors, such as access denied, reset info to the bare name
								// with zeroed fields and still count as success, so callers must
								// check error rather than the return value.
								error = err;
								info.cFileName = part;
								info.cAlternate = "";
								info.dwFileAttributes = 0;
								info.dwReserved0 = 0;
								info.dwReserved1 = 0;
								info.ftCreationTime.dwHighDateTime = 0;
								info.ftCreationTime.dwLowDateTime = 0;
								info.ftLastAccessTime.dwHighDateTime = 0;
								info.ftLastAccessTime.dwLowDateTime = 0;
								info.ftLastWriteTime.dwHighDateTime = 0;
								info.ftLastWriteTime.dwLowDateTime = 0;
								info.nFileSizeHigh = info.nFileSizeLow = 0;
								test_path = test_path + @"\" + part.ToLowerInvariant();
								success = true;
							}
						}
					}
					path = test_path;
					// "C:" alone is turned back into the root "C:\".
					if (_IsVolumeRoot(path + "\\"))
					{
						path = path + "\\";
					}
					return success;
				}
				else if (_IsUncRooted(path))
				{
					string fullpath = "";
					bool first = true;
					foreach (string part in parts)
					{
						if (root)
						{
							// First part (i.e. the server name).
							root = false;
							// Server and share names are lowercased and never looked up, so only
							// components inside the share get their case corrected.
							test_path = part.ToLowerInvariant();
							fullpath = @"\\?\UNC" + part.Substring(1);
						}
						else if (first)
						{
							// Second part (i.e. the share name).
							first = false;
							test_path = test_path + @"\" + part.ToLowerInvariant();
							fullpath = fullpath + @"\" + part;
						}
						else
						{
							// Third part and beyond (i.e. the path within the share).
							fullpath = fullpath + @"\" + part;
							error = WinError.SUCCESS;
							WinError err = _GetFileInfo(fullpath, ref info, disable_wow64);
							if (err == WinError.SUCCESS)
							{
								test_path = test_path + @"\" + info.cFileName;
								success = true;
							}
							else if (err == WinError.FILE_NOT_FOUND || err == WinError.PATH_NOT_FOUND)
							{
								error = err;
								test_path = test_path + @"\" + part.ToLowerInvariant();
								success = false;
							}
							else
							{
								error = err;
								info.cFileName = part;
								info.cAlternate = "";
								info.dwFileAttributes = 0;
								info.dwReserved0 = 0;
								info.dwReserved1 = 0;
								info.ftCreationTime.dwHighDateTime = 0;
								info.ftCreationTime.dwLowDateTime = 0;
								info.ftLastAccessTime.dwHighDateTime = 0;
								info.ftLastAccessTime.dwLowDateTime = 0;
								info.ftLastWriteTime.dwHighDateTime = 0;
								info.ftLastWriteTime.dwLowDateTime = 0;
								info.nFileSizeHigh = info.nFileSizeLow = 0;
								test_path = test_path + @"\" + part.ToLowerInvariant();
								success = true;
							}
						}
					}
					path = test_path;
					return success;
				}
				else
				{
					// Relative paths like "a\b" or "\a" reach this point and throw.
					throw new ArgumentException("The path \"" + path + "\" is not fully qualified.");
				}
			}
			else
			{
				// An empty part list gives an empty path and false.
				path = "";
				return false;
			}
		}

		// Returns true if the path represents an existing file or directory.  Returns false for other objects or if
		// the user does not have permission to read the object.  Use GetCanonicalPath to compute the fully
		// qualified file system name of an object (and this function implicitly).
		public static bool GetFileInfo(string canonical_path, out FsData info, bool disable_wow64 = false)
		{
			__count.GetFileInfo++;

			WIN32_FIND_DATA data = new WIN32_FIND_DATA();
			// The path is prefixed before lookup so paths longer than MAX_PATH work.
			// canonical_path must therefore be bare, not already prefixed.
			WinError error = _GetFileInfo(Prefix(canonical_path), ref data, disable_wow64);
			if (error == WinError.SUCCESS)
			{
				info = new FsData(data);
				return true;
			}
			{
				info = new FsData(canonical_path, error);
				return false;
			}
		}

		// If you know something is a directory, call GetDirectoryInfo on it and it will
		// be a bit faster and use less handles.
		public static bool GetDirectoryInfo(string canonical_path, out FsData info, bool disable_wow64)
		{
			__count.GetDirectoryInfo++;

			WIN32_FIND_DATA data = new WIN32_FIND_DATA();
			WinError error = _GetFileInfo(Prefix(canonical_path), ref data, disable_wow64);
			if (error == WinError.SUCCESS)
			{
				info = new FsData(data);
				return true;
			}
			{
				info = new FsData(canonical_path, error);
				return false;
			}
		}


		// Returns a short path name or an empty string if the file does not
		// exist or has no shortname.
		public static string GetShortFilename(string path)
		{
			__count.GetShortFilename++;
			path = NormalizeSeparators(path);
			path = TrimPrefix(path);

			WIN32_FIND_DATA file_info = new WIN32_FIND_DATA();
			IntPtr found_file = IntPtr.Zero;
			try
			{
				// Looks up the bare path without a prefix, so long paths may fail here and yield
				// "". The handle is closed only on success.
				if (FileSystem.TryFindFirstFile(path, ref file_info, ref found_file) == WinError.SUCCESS)
				{
					FileSystem.FindClose(found_file);
					return file_info.cAlternate;
				}
			}
			catch (Win32Exception)
			{
			}
			return "";
		}



		// Returns true if a file exists in system32, whether a redirect path or
		// not.  No check is done for a canonical_path that exists within a volume
		// with root "system32".  This is handy for filtering out files that are
		// needed by Windows; since if they exist within system32, they'll likely be
		// reported via the System Info menu as Windows System Files.  By contrast,
		// files in system32 will be available to a redirected path under SysWOW64;
		// thus, filtering those files may cause us to miss, for example, an entry
		// within the SysWOW64 registry class, under a Win64 system.  This
		// characterization does not account for .sys files and drivers, which
		// are handled differently.  Throws an exception if the windir environment
		// variable is not set.  Assumes a case-collapsed path is passed
		// (doesn't do case conversion, in other words).
		public static bool IsInSystem32(string canonical_path)
		{
			__count.IsInSystem32++;
			lock (_lock)
			{
				if (_windir == null)
				{
					_InitWindir();
				}
				// The trailing '\' keeps a sibling like "System32x" from matching. The comparison
				// is case-sensitive, so the input must use the canonical case of _system32.
				return (canonical_path).StartsWith(_system32 + "\\");
			}
		}

		// Returns true if a file exists in SysWOW64.  Otherwise like IsInSystem32.
		public static bool IsInSysWow64(string canonical_path)
		{
			__count.IsInSysWow64++;
			lock (_lock)
			{
				if (_windir == null)
				{
					_InitWindir();
				}
				return (canonical_path).StartsWith(_syswow64 + "\\");
			}
		}

		// Returns true if the file's parent directory is SysWOW64.
		public static bool IsDirectChildOfSysWow64(string canonical_path)
		{
			__count.IsDirectChildOfSysWow64++;
			lock (_lock)
			{
				if (_windir == null)
				{
					_InitWindir();
				}
				// Searching for '\' from after "SysWOW64\" rejects anything in a subfolder. The
				// folder path itself, with no trailing '\', does not count.
				return (canonical_path).StartsWith(_syswow64 + "\\") 
					&& (canonical_path).IndexOf('\\', _syswow64.Length + 1) < 0;
			}
		}

		// Returns System32 path, something like "C:\\Windows\\System32"
		public static string GetSystem32Path()
		{
			__count.GetSystem32Path++;
			lock (_lock)
			{
				if (_windir == null)
				{
					_InitWindir();
				}
				return _system32;
			}
		}

		// Seeks to the start of the file and reads up to bytes_to_read bytes.
		// Returns the number of bytes read.  The array is guaranteed to be at least
		// bytes_to_read long; however, if there is a read error or if EOF is encountered,
		// the contents of the array after the read is undefined.
		// The data array is allocated by this function, whether any bytes are read or not.
		public static uint ReadFileContents(string canonical_path, uint bytes_to_read, bool read_tail, out Byte[] data, bool disable_wow64)
		{
			__count.ReadFileContents++;
			// The array is sized to bytes_to_read even if the file is shorter. The uint is cast to
			// int, so very large counts overflow.
			data = new Byte[(int) bytes_to_read];

			IntPtr file = FileSystem.OpenFileForReading(canonical_path, disable_wow64);
			if (read_tail)
			{
				// Unary minus on a uint produces a long in C#, so the offset is a negative
				// distance from the end.
				FileSystem.SeekFile(file, -bytes_to_read, FileSystem.SeekFrom.FILE_END);
			}
			uint read_bytes = FileSystem.ReadFile(file, (uint) bytes_to_read, data);
			FileSystem.CloseHandle(file);

			return read_bytes;
		}


		////////////////////////////////////////////////////////////////////////
		// PRIVATE MEMBERS AND METHODS

		// Internal methods use the pattern:
		// __count._GetVolume++;


		////////////////////////////////////////////////////////////////////////
		// Private path extraction helpers

		private static string _GetVolume(string bare_path)
		{
			__count._GetVolume++;
			if (_HasVolume(bare_path))
			{
				// The drive letter is uppercased, e.g. "c:\x" gives "C:".
				return bare_path.Substring(0, 2).ToUpperInvariant();
			}
			return "";
		}

		private static string _GetDirectory(string bare_path)
		{
			__count._GetDirectory++;
			// All trailing separators are stripped first, so "C:\a\" and "C:\a" give the same
			// result.
			while (bare_path.EndsWith(@"\"))
			{
				bare_path = bare_path.Substring(0, bare_path.Length - 1);
			}
			if (_IsVolumeRoot(bare_path) || _IsUncRoot(bare_path))
			{
				return "";
			}
			string filename = GetFilename(bare_path);
			int len = bare_path.Length - filename.Length;
			// The separator before the filename is dropped: "C:\a\b" gives len 4, then "C:\a".
			if (len > 0 && bare_path[len - 1] == '\\')
			{
				len--;
			}
			string ret = bare_path.Substring(0, len);
			// A parent that is just "C:" gets its root '\' back, e.g. "C:\a" gives "C:\".
			if (ret.Length == 2 && _HasVolume(ret))
			{
				return ret + @"\";
			}
			return ret;
		}

		// Returns true if the string appears to start with a volume letter, a la "C:"
		// Paths that start with numbers return false.
		private static bool _HasVolume(string bare_path)
		{
			__count._HasVolume++;
			if (bare_path.Length < 2)
			{
				return false;
			}
			// Only ASCII letters count as drives; a letter must be followed by ':'.
			if ((bare_path[0] >= 'A' && bare_path[0] <= 'Z') || (bare_path[0] >= 'a' && bare_path[0] <= 'z'))
			{
				if (bare_path[1] == ':')
				{
					return true;
				}
			}
			return false;
		}

		private static string _NormalizeSeparators(string bare_path)
		{
			__count._NormalizeSeparators++;
			return bare_path.Replace('/', '\\');
		}

		private static bool _IsUncRooted(string bare_path)
		{
			__count._IsUncRooted++;
			// A second '\' at index 2, as in "\\\x", is rejected.
			if (bare_path.StartsWith(@"\\") && bare_path.Length > 2 && bare_path.IndexOf('\\', 2) != 2)
			{
				return true;
			}
			return false;
		}

		private static bool _IsUncRoot(string bare_path)
		{
			__count._IsUncRoot++;
			if (bare_path.StartsWith(@"\\"))
			{
				if (bare_path.Length > 2)
				{
					// A '?' at index 2 marks a prefixed path and is excluded. "\\server" and
					// "\\server\" both count as UNC roots, and so does a bare "\\".
					if (bare_path[2] != '?')
					{
						int loc = bare_path.IndexOf('\\', 2);
						return (loc < 0 || loc == bare_path.Length - 1);
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		private static bool _IsUncShare(string bare_path)
		{
			__count._IsUncShare++;
			if (bare_path.StartsWith(@"\\"))
			{
				if (bare_path.Length > 2)
				{
					if (bare_path[2] != '?')
					{
						int loc = bare_path.IndexOf('\\', 2);
						if (loc < 0 || loc == bare_path.Length - 1)
						{
							return false;
						}
						// Only after a server part comes a share part: "\\srv\share" and
						// "\\srv\share\" match, but "\\srv\share\dir" does not. A bare "\\" also
						// returns true here.
						loc = bare_path.IndexOf('\\', loc + 1);
						return (loc < 0 || loc == bare_path.Length - 1);
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		private static List<string> _GetPathParts(string bare_path)
		{
			__count._GetPathParts++;
			List<string> result = new List<string>();
			bool next_part_has_prefix = false;
			// Empty segments between repeated separators are skipped. Only leading backslashes are
			// folded into the first part, e.g. "\\srv\sh\f" gives ["\\srv","sh","f"], and "C:\a\b"
			// gives ["C:","a","b"].
			for (int start = -1; ; )
			{
				start++;
				int backslash = bare_path.IndexOf('\\', start);
				if (backslash < 0)
				{
					if (bare_path.Length > start)
					{
						result.Add((next_part_has_prefix ? @"\\" : "") + bare_path.Substring(start));
					}
					return result;
				}
				if (backslash != start)
				{
					result.Add((next_part_has_prefix ? @"\\" : "") + bare_path.Substring(start, backslash - start));
					start = backslash;
					next_part_has_prefix = false;
				}
				else if (result.Count == 0)
				{
					// Path is *\\part*
					next_part_has_prefix = true;
				}
			}
		}

		// Returns true if the path is rooted from a volume specifier (e.g. "C:").
		private static bool _IsVolumeRooted(string bare_path)
		{
			__count._IsVolumeRooted++;
			return bare_path.Length > 2 && bare_path[2] == '\\' && _HasVolume(bare_path);
		}

		// Returns true if the path is the root of its volume (e.g. c:\); paths
		// like "c:\blah" return false as do paths that begin with a volume
		// specifier like "c:" but which are not rooted at the volume root.
		private static bool _IsVolumeRoot(string bare_path)
		{
			__count._IsVolumeRoot++;
			return bare_path.Length == 3 && bare_path[2] == '\\' && _HasVolume(bare_path);
		}

		// Removes the prefix from a prefixed path; no error if path has no prefix.
		private static string _TrimPrefix(string prefixed_path)
		{
			__count._TrimPrefix++;
			// "\\?\UNC\host\c$" loses "\\?\UNC" and regains one '\', giving "\\host\c$".
			if (prefixed_path.Length >= 8 && prefixed_path.Substring(4, 4).Equals("UNC\\", StringComparison.OrdinalIgnoreCase))
			{
				// Path is like \\?\UNC\hostname\C$\folder\filename.
				if (prefixed_path.Length == 8)
				{
					// Path is like \\?\UNC\.
					return "";
				}
				else
				{
					// Path is like \\?\UNC\host....
					return "\\" + prefixed_path.Substring(7);
				}
				
			}
			else if (prefixed_path.Length == 7 && prefixed_path.Substring(4, 3).Equals("UNC", StringComparison.OrdinalIgnoreCase))
			{
				// Path is like \\?\UNC.
				return "";
			}
			else
			{
				// Any other prefix, including "\??\", is removed as four characters, e.g.
				// "\\?\C:\x" gives "C:\x".
				return prefixed_path.Substring(4);
			}
		}

		// Looks up the provided path with FindFirstFile.  Can only be safely called
		// for paths with prefixes, and path should already have been removed of
		// invalid path characters.
		private static WinError _GetFileInfo(string prefixed_path, ref WIN32_FIND_DATA data, bool disable_wow64)
		{
			__count._GetFileInfo++;
			IntPtr handle = IntPtr.Zero;
			try
			{
				// The handle is closed only on success. Exceptions from the lookup are turned into
				// their native error code, so callers only ever see a WinError.
				WinError err = FileSystem.TryFindFirstFile(prefixed_path, ref data, disable_wow64, ref handle);
				if (err == WinError.SUCCESS)
				{
					FileSystem.FindClose(handle);
				}
				return err;
			}
			catch (Win32Exception e)
			{
				return (WinError) e.NativeErrorCode;
			}
		}

		private static string _Canonicalize(string path)
		{
			__count._Canonicalize++;
			if (HasPrefix(path))
			{
				return _TrimPrefix(path);
			}
			path = _NormalizeSeparators(path);
			List<string> list = _GetPathParts(path);
			Stack<string> stack = new Stack<string>();
			foreach(string part in list)
			{
				if(part.Equals("."))	// ignore single-dots
				{
					// ignore them
				}
				else if(part.Equals(".."))	// handle double-dots
				{
					// The first part, the volume or the server, must never be popped. So "C:\a\.."
					// is allowed, but "C:\.." throws.
					if(stack.Count < 2) // there must be at least one entry plus at least two pops
					{
						throw new ArgumentException("Path \"" + path + "\" backtracks beyond the root.");
					}
					// remove one entry
					stack.Pop();
				}
				else
				{
					stack.Push(part);
				}
			}
			string canonicalize = "";
			while (stack.Count >= 1)
			{
				// The stack is popped from the top, so each part is prepended to keep the original
				// order. The Substring below then removes the leading '\'.
				canonicalize = @"\" + stack.Pop() + canonicalize;
			}
			canonicalize = canonicalize.Substring(1);
			// "C:" alone becomes the root "C:\".
			if (_IsVolumeRoot(canonicalize + @"\"))
			{
				canonicalize += @"\";
			}
			return canonicalize;
		}

		// Expensive initialize method for static constructor.
		private static void _InitWindir()
		{
			__count._InitWindir++;
			_windir = System.Environment.GetEnvironmentVariable(@"windir");
			if (string.IsNullOrEmpty(_windir))
			{
				// Every method that lazily initialises _windir inherits this exception.
				throw new System.Exception("Cannot get windir environment variable");
			}

			// _windir is canonicalised before the System32 and SysWOW64 paths are built from it,
			// so all three share the same case.
			_windir = GetCanonicalPath(_windir);
			_system32 = GetCanonicalPath(_windir + @"\System32");
			_syswow64 = GetCanonicalPath(_windir + @"\SysWOW64");
		}



		// Expensive initialize method for static constructor.
		private static void _InitWow64RedirectTable()
		{
			__count._InitWow64RedirectTable++;

			if (_windir == null)
			{
				_InitWindir();
			}

			// Filesystem redirect table from here:  http://msdn.microsoft.com/en-us/library/aa384187%28v=vs.85%29.aspx
			_wow64_table = new List<KeyValuePair<string, string>>();
			// Exempt folders must be added before the general system32 entry, because lookups stop
			// at the first matching key.
			_AddWow64Redirect(_windir + @"\system32\catroot\", null);
			_AddWow64Redirect(_windir + @"\system32\catroot2\", null);
			_AddWow64Redirect(_windir + @"\system32\drivers\etc\", null);
			_AddWow64Redirect(_windir + @"\system32\logfiles\", null);
			_AddWow64Redirect(_windir + @"\system32\spool\", null);

			_AddWow64Redirect(_windir + @"\system32\", _windir + @"\syswow64\");
			_AddWow64Redirect(_windir + @"\sysnative\", _windir + @"\syswow64\");
			_AddWow64Redirect(_windir + @"\lastgood\system32\", _windir + @"\lastgood\syswow64\");
			_AddWow64Redirect(_windir + @"\regedit.exe", _windir + @"\syswow64\regedit.exe");
		}


		private static void _AddWow64Redirect(string logical, string native)
		{
			__count._AddWow64Redirect++;

			// Canonicalization drops the trailing '\', which is then restored so the entry stays a
			// folder prefix. The regedit.exe entry has none, so it matches as a plain prefix.
			string logical_path = GetCanonicalPath(logical);
			if (logical.EndsWith(@"\")) { logical_path += @"\"; }

			string native_path = native;
			if (native != null)
			{
				native_path = GetCanonicalPath(native);
				if (native.EndsWith(@"\")) { native_path += @"\"; }
			}

			// Callers hold _lock while the table is filled, and a non-null _wow64_table is taken
			// as complete. It is assigned before the entries are added.
			_wow64_table.Add(new KeyValuePair<string, string>(logical_path, native_path));
		}
		////////////////////////////////////////////////////////////////////////
		// Static members related to WOW64 redirection
		//
		// These values are filled in on-demand.  The resolution of WOW64 paths
		// is done on the basis of a set of path-prefixes configured by default
		// in Win64 processes.
		// http://msdn.microsoft.com/en-us/library/windows/desktop/aa384187%28v=vs.85%29.aspx
		// A list of pairs that present all path prefixes and the corresponding
		// blocked access they map to.  E.g., a(key) string "c:\windows\system32\"
		// would map to a string(value) "c:\windows\syswow64\" for the wow64 process.
		private static List<KeyValuePair<string, string>> _wow64_table = null;
		// These paths are used multiple times and normalized to make comparisons easy; however,
		// they're not expected to change.
		private static string _windir = null;
		private static string _system32 = null;
		private static string _syswow64 = null;
		// Whether or not %windir%\sysnative exists.  Computed on demand by ResolveSysnative.
		private static bool _sysnative_valid = false;
		// Whether the %windir%\sysnative probe has run.
		private static bool _sysnative_checked = false;
		// We need to add a lock to this table or multithreading will be unhappy.
		private static object _lock = new object();
	}
}
