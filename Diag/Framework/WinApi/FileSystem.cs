/*
 * Wraps kernel32 find, file and volume calls behind methods that either throw Win32Exception with
 * the last error or return a WinError, and adds managed helpers for copying, quoting command-line
 * arguments and opening Explorer. An instance walks a folder with FindFirstFile and FindNextFile,
 * passing each entry to the Dir and File callbacks, and descends into subfolders only after the
 * find handle is closed. Several methods take a disable_wow64 flag and make their call inside a
 * DisableWow64 scope. The volume section opens the device path \\.\X: and reads the buffers
 * returned by DeviceIoControl at fixed offsets of the Windows structures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

using Alvovio.Diag.Framework.Win;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// kernel32 file and volume calls, plus small file helpers (quoting, copying, explorer). An
	/// instance walks a folder (Enumerate), calling Dir and File for what it finds.
	/// </summary>
	public class FileSystem
	{
		/// <summary>Called with the folder searched and the entry found; false stops that folder's walk.</summary>
		public delegate bool FoundFn(string path, WIN32_FIND_DATA data);

		const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

		/// <summary>
		/// Both callbacks are optional; when Dir is null, folders are not reported but are still
		/// walked into when recursive.
		/// </summary>
		public FoundFn Dir { get; set; }
		public FoundFn File { get; set; }

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool FindNextFile(IntPtr handle, out WIN32_FIND_DATA data);

		/// <summary>
		/// Calls Dir for each subfolder (not . or ..) and File for each file of path; with
		/// recursive the subfolders are walked after it.
		/// </summary>
		public void Enumerate(string path, bool recursive)
		{
			var data = new WIN32_FIND_DATA();
			IntPtr handle = IntPtr.Zero;
			// A folder that cannot be searched, missing or denied, ends the walk for it without
			// error.
			if (TryFindFirstFile(System.IO.Path.Combine(path, "*"), ref data, ref handle) != WinError.SUCCESS)
				return;
			var subdirs = new List<string>();
			try {
				do {
					if ((data.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) != 0) {
						// continue inside a do-while jumps to the FindNextFile condition, so . and
						// .. are skipped without ending the loop.
						if (data.cFileName == "." || data.cFileName == "..")
							continue;
						// A false from Dir stops listing this folder and that subfolder is not
						// added; subfolders collected before it are still walked when recursive. A
						// false from File stops the listing the same way.
						if (Dir != null && !Dir(path, data))
							break;
						subdirs.Add(System.IO.Path.Combine(path, data.cFileName));
					}
					else if (File != null && !File(path, data))
						break;
				} while (FindNextFile(handle, out data));
			}
			finally {
				// Closed before recursion, so only one find handle is open at a time however deep
				// the tree.
				FindClose(handle);
			}
			// All entries of path are reported before any entry of its subfolders.
			if (recursive)
				foreach (string dir in subdirs)
					Enumerate(dir, true);
		}

		/// <summary>
		/// Matches the Unicode WIN32_FIND_DATAW layout: 260 characters for the name and 14 for the
		/// short name.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WIN32_FIND_DATA
		{
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint dwReserved0;
			public uint dwReserved1;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternate;
		}

		public enum SeekFrom : uint
		{
			FILE_BEGIN = 0,
			FILE_CURRENT = 1,
			FILE_END = 2,
		}

		/// <summary>
		/// Value returned by FindFirstFile and CreateFile on failure.
		/// </summary>
		static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern IntPtr FindFirstFile(string fileName, out WIN32_FIND_DATA data);

		[DllImport("kernel32.dll", EntryPoint = "FindClose", SetLastError = true)]
		static extern bool FindCloseNative(IntPtr handle);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern IntPtr CreateFile(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool SetFilePointerEx(IntPtr file, long distance, out long new_pointer, SeekFrom method);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool ReadFile(IntPtr file, byte[] buffer, uint to_read, out uint read, IntPtr overlapped);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		static extern bool CloseHandleNative(IntPtr handle);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool GetFileSizeEx(SafeFileHandle file, out long size);

		/// <summary>Finds the first match of a path (wildcards allowed); the handle is for FindClose.</summary>
		public static WinError TryFindFirstFile(string path, ref WIN32_FIND_DATA data, ref IntPtr handle)
		{
			handle = FindFirstFile(path, out data);
			// The last error is read right after the call, which SetLastError = true on the import
			// keeps available.
			return handle == INVALID_HANDLE_VALUE ? (WinError)Marshal.GetLastWin32Error() : WinError.SUCCESS;
		}

		public static WinError TryFindFirstFile(string path, ref WIN32_FIND_DATA data, bool disable_wow64, ref IntPtr handle)
		{
			// Only the FindFirstFile call is inside the DisableWow64 scope; later FindNextFile
			// calls on the handle are outside it.
			using (new DisableWow64(disable_wow64)) {
				return TryFindFirstFile(path, ref data, ref handle);
			}
		}

		public static void FindClose(IntPtr handle)
		{
			FindCloseNative(handle);
		}

		/// <summary>Opens a file for shared reading; throws Win32Exception when it cannot.</summary>
		public static IntPtr OpenFileForReading(string path, bool disable_wow64)
		{
			// Share value 7 is read, write and delete together, so files held open by other
			// processes can still be read; OPEN_EXISTING fails rather than creating. The caller
			// owns the handle and must close it with CloseHandle.
			const uint GENERIC_READ = 0x80000000, FILE_SHARE_READ_WRITE_DELETE = 7, OPEN_EXISTING = 3;
			IntPtr h;
			using (new DisableWow64(disable_wow64)) {
				h = CreateFile(path, GENERIC_READ, FILE_SHARE_READ_WRITE_DELETE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
			}
			if (h == INVALID_HANDLE_VALUE) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return h;
		}

		public static long SeekFile(IntPtr file, long distance, SeekFrom from)
		{
			long pos;
			// Returns the new absolute position, e.g. SeekFile(h, 0, FILE_END) gives the file
			// length.
			if (!SetFilePointerEx(file, distance, out pos, from)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return pos;
		}

		/// <summary>Reads up to count bytes into data; returns how many were read.</summary>
		public static uint ReadFile(IntPtr file, uint count, byte[] data)
		{
			uint read;
			// A count below the one asked for is returned as is; 0 means end of file on a
			// synchronous handle.
			if (!ReadFile(file, data, count, out read, IntPtr.Zero)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return read;
		}

		public static void CloseHandle(IntPtr handle)
		{
			CloseHandleNative(handle);
		}

		public static bool GetFileSize(SafeFileHandle file, ref long size)
		{
			// Either returns true or throws, never false.
			if (!GetFileSizeEx(file, out size)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return true;
		}

		public static long GetFileSize(string path, bool disable_wow64)
		{
			using (new DisableWow64(disable_wow64)) {
				return new FileInfo(path).Length;
			}
		}

		/// <summary>
		/// Quotes one command-line argument so that CommandLineToArgvW reads it back unchanged;
		/// an argument without blanks or quotes is returned as it is.
		/// </summary>
		public static string QuoteForCommandLine(string arg)
		{
			// Both null and an empty string come back as a pair of quotes.
			if (arg == null) {
				return "\"\"";
			}
			// Backslashes alone do not force quoting; only blanks, tabs, newlines, vertical tabs
			// or quotes do.
			if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0) {
				return arg;
			}
			StringBuilder sb = new StringBuilder("\"");
			// Backslashes stay literal unless a quote follows them: before an inner quote they are
			// doubled plus one, and at the end they are doubled because the closing quote follows.
			// a\"b becomes "a\\\"b", and C:\my dir\ becomes "C:\my dir\\".
			for (int i = 0; ; i++) {
				int backslashes = 0;
				while (i < arg.Length && arg[i] == '\\') {
					backslashes++;
					i++;
				}
				if (i == arg.Length) {
					sb.Append('\\', backslashes * 2);
					break;
				}
				if (arg[i] == '"') {
					sb.Append('\\', backslashes * 2 + 1).Append('"');
				} else {
					sb.Append('\\', backslashes).Append(arg[i]);
				}
			}
			return sb.Append('"').ToString();
		}

		/// <summary>True when both paths name the same file (same volume and file index); null when either cannot be opened.</summary>
		public static bool? IsSameFile(string path1, string path2)
		{
			try {
				// Off Windows NT, full paths are compared exactly and path1 must exist.
				if (Environment.OSVersion.Platform != PlatformID.Win32NT) {
					return string.Equals(System.IO.Path.GetFullPath(path1), System.IO.Path.GetFullPath(path2), StringComparison.Ordinal)
						&& System.IO.File.Exists(path1);
				}
				// Opened with full sharing so files in use elsewhere can be compared; a missing
				// file or a folder throws, and the catch blocks turn that into null.
				using (FileStream f1 = new FileStream(path1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				using (FileStream f2 = new FileStream(path2, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) {
					BY_HANDLE_FILE_INFORMATION i1, i2;
					if (!GetFileInformationByHandle(f1.SafeFileHandle, out i1) || !GetFileInformationByHandle(f2.SafeFileHandle, out i2)) {
						return null;
					}
					// Volume serial plus the 64-bit file index identify one file, so hard links
					// and differently spelled paths to it compare equal.
					return i1.VolumeSerialNumber == i2.VolumeSerialNumber && i1.FileIndexHigh == i2.FileIndexHigh && i1.FileIndexLow == i2.FileIndexLow;
				}
			}
			catch (IOException) {
				return null;
			}
			catch (UnauthorizedAccessException) {
				return null;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		struct BY_HANDLE_FILE_INFORMATION
		{
			public uint FileAttributes;
			public FILETIME CreationTime, LastAccessTime, LastWriteTime;
			public uint VolumeSerialNumber, FileSizeHigh, FileSizeLow, NumberOfLinks, FileIndexHigh, FileIndexLow;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool GetFileInformationByHandle(SafeFileHandle file, out BY_HANDLE_FILE_INFORMATION info);

		/// <summary>Told the bytes copied so far and the total; returns false to stop the copy.</summary>
		public delegate bool CopyProgress(ulong copied, ulong total);

		/// <summary>Copies a file (overwriting), reporting progress; a false from progress cancels and throws OperationCanceledException.</summary>
		public static void FileCopy(string source, string dest, CopyProgress progress)
		{
			// 1 MiB buffer; progress gets a call after each chunk written.
			byte[] buffer = new byte[1 << 20];
			using (FileStream src = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			using (FileStream dst = new FileStream(dest, FileMode.Create, FileAccess.Write)) {
				// The total is taken once at the start. FileMode.Create truncates an existing
				// destination, and on cancel the bytes copied so far remain in it.
				ulong total = (ulong)src.Length, copied = 0;
				int n;
				while ((n = src.Read(buffer, 0, buffer.Length)) > 0) {
					dst.Write(buffer, 0, n);
					copied += (ulong)n;
					if (progress != null && !progress(copied, total)) {
						throw new OperationCanceledException();
					}
				}
			}
		}

		public static void FileCopy(string source, string dest, bool disable_wow64)
		{
			using (new DisableWow64(disable_wow64)) {
				// An existing destination is overwritten.
				System.IO.File.Copy(source, dest, true);
			}
		}

		/// <summary>The names of the entries in a zip file.</summary>
		public static List<string> GetFilenamesInZip(string zip_path)
		{
			List<string> names = new List<string>();
			using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zip_path)) {
				foreach (Ionic.Zip.ZipEntry e in zip) {
					names.Add(e.FileName);
				}
			}
			return names;
		}

		/// <summary>Opens an Explorer window with the file selected (or the folder shown).</summary>
		public static void ShowInExplorer(string path, SystemView view = SystemView.Default)
		{
			using (new DisableWow64(view == SystemView.Native)) {
				// A folder is opened itself; anything else is passed after "/select," with no
				// space, quoted when needed.
				string args = Directory.Exists(path) ? QuoteForCommandLine(path) : "/select," + QuoteForCommandLine(path);
				System.Diagnostics.Process.Start("explorer.exe", args);
			}
		}

		#region Volumes and disks

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool GetVolumeInformation(string root, StringBuilder name, int name_size, out uint serial, out uint max_component,
			out uint flags, StringBuilder fs_name, int fs_name_size);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool DeviceIoControl(SafeFileHandle device, uint code, IntPtr in_buf, int in_size, byte[] out_buf, int out_size, out int returned, IntPtr overlapped);

		[DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern SafeFileHandle CreateFileSafe(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

		static string Root(string drive)
		{
			// Only the first character is used, so "C", "c:" and "C:\Windows" all give its root;
			// an empty string throws.
			return drive.Substring(0, 1) + ":\\";
		}

		static uint VolumeFlags(string drive, out uint serial)
		{
			uint max, flags;
			// Null buffers with size 0 skip the volume label and file-system name; only serial and
			// flags are wanted.
			if (!GetVolumeInformation(Root(drive), null, 0, out serial, out max, out flags, null, 0)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return flags;
		}

		/// <summary>
		/// Entry i names bit i of the volume flags; a null entry is a bit with no name here.
		/// </summary>
		static readonly string[] _VolumeFlagNames = {
			"FILE_CASE_SENSITIVE_SEARCH", "FILE_CASE_PRESERVED_NAMES", "FILE_UNICODE_ON_DISK", "FILE_PERSISTENT_ACLS",
			"FILE_FILE_COMPRESSION", "FILE_VOLUME_QUOTAS", "FILE_SUPPORTS_SPARSE_FILES", "FILE_SUPPORTS_REPARSE_POINTS",
			"FILE_SUPPORTS_REMOTE_STORAGE", null, null, null, null, null, null, "FILE_VOLUME_IS_COMPRESSED",
			"FILE_SUPPORTS_OBJECT_IDS", "FILE_SUPPORTS_ENCRYPTION", "FILE_NAMED_STREAMS", "FILE_READ_ONLY_VOLUME",
			"FILE_SEQUENTIAL_WRITE_ONCE", "FILE_SUPPORTS_TRANSACTIONS", "FILE_SUPPORTS_HARD_LINKS", "FILE_SUPPORTS_EXTENDED_ATTRIBUTES",
			"FILE_SUPPORTS_OPEN_BY_FILE_ID", "FILE_SUPPORTS_USN_JOURNAL",
		};

		/// <summary>The volume's file-system flags as names joined by " | ", and its serial number.</summary>
		public static string GetFSFlagsSerialNumAsString(string drive, out long serial_number)
		{
			uint serial;
			uint flags = VolumeFlags(drive, out serial);
			// Widened from uint, so never negative.
			serial_number = serial;
			List<string> names = new List<string>();
			for (int bit = 0; bit < 32; bit++) {
				if ((flags & (1u << bit)) != 0) {
					// Flags 0xF give "FILE_CASE_SENSITIVE_SEARCH | FILE_CASE_PRESERVED_NAMES |
					// FILE_UNICODE_ON_DISK | FILE_PERSISTENT_ACLS"; bit 9 or a bit past the table
					// shows in hex, e.g. "0x00000200".
					names.Add(bit < _VolumeFlagNames.Length && _VolumeFlagNames[bit] != null ? _VolumeFlagNames[bit] : "0x" + (1u << bit).ToString("x8"));
				}
			}
			return string.Join(" | ", names.ToArray());
		}

		public static bool IsFileSystemCompressed(string drive)
		{
			// Same bit as entry 15 of the name table.
			const uint FILE_VOLUME_IS_COMPRESSED = 0x8000;
			uint serial;
			return (VolumeFlags(drive, out serial) & FILE_VOLUME_IS_COMPRESSED) != 0;
		}

		/// <summary>True when the drive's root folder is content-indexed.</summary>
		public static bool IsFileSystemIndexOn(string drive)
		{
			// Only the root folder's attribute is read, not that of any file.
			return (new DirectoryInfo(Root(drive)).Attributes & FileAttributes.NotContentIndexed) == 0;
		}

		static byte[] VolumeIoControl(string drive, uint code, int out_size)
		{
			const uint FILE_SHARE_READ_WRITE = 3, OPEN_EXISTING = 3;
			// Access 0 opens the volume for queries without reading or writing its data.
			using (SafeFileHandle h = CreateFileSafe(@"\\.\" + drive.Substring(0, 1) + ":", 0, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero)) {
				if (h.IsInvalid) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				byte[] buf = new byte[out_size];
				int returned;
				// The whole buffer is returned whatever the byte count; a tail not filled stays
				// zero.
				if (!DeviceIoControl(h, code, IntPtr.Zero, 0, buf, buf.Length, out returned, IntPtr.Zero)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				return buf;
			}
		}

		/// <summary>The STORAGE_BUS_TYPE of the disk holding a drive letter.</summary>
		public static int GetDriveBusType(char drive_letter)
		{
			const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x2D1400;
			const uint FILE_SHARE_READ_WRITE = 3, OPEN_EXISTING = 3;
			using (SafeFileHandle h = CreateFileSafe(@"\\.\" + drive_letter + ":", 0, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero)) {
				if (h.IsInvalid) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				// STORAGE_PROPERTY_QUERY { StorageDeviceProperty, PropertyStandardQuery }
				IntPtr query = Marshal.AllocHGlobal(12);
				try {
					// Both enum values are 0, so zeroing the 12 bytes builds the query.
					Marshal.WriteInt64(query, 0);
					Marshal.WriteInt32(query, 8, 0);
					// BusType sits at offset 28 of the descriptor, after two 4-byte sizes, four
					// single bytes and four 4-byte offsets.
					byte[] desc = new byte[1024];
					int returned;
					if (!DeviceIoControl(h, IOCTL_STORAGE_QUERY_PROPERTY, query, 12, desc, desc.Length, out returned, IntPtr.Zero)) {
						throw new Win32Exception(Marshal.GetLastWin32Error());
					}
					// STORAGE_DEVICE_DESCRIPTOR.BusType
					return BitConverter.ToInt32(desc, 28);
				}
				finally {
					// Freed even when DeviceIoControl throws.
					Marshal.FreeHGlobal(query);
				}
			}
		}

		/// <summary>Partition facts of a drive: partition style (0 MBR, 1 GPT, 2 RAW) and whether it is on a dynamic disk.</summary>
		public struct DiskDataType
		{
			public bool Dynamic;
			public int PartStyle;

			public DiskDataType(bool dynamic)
			{
				Dynamic = dynamic;
				PartStyle = 0;
			}
		}

		public static DiskDataType GetPartInfo(char drive_letter)
		{
			const uint IOCTL_DISK_GET_PARTITION_INFO_EX = 0x70048;
			// 144 bytes is the size of PARTITION_INFORMATION_EX: a 32-byte header and the 112-byte
			// GPT part of its union.
			byte[] info = VolumeIoControl(drive_letter.ToString(), IOCTL_DISK_GET_PARTITION_INFO_EX, 144);
			DiskDataType data = new DiskDataType(false);
			// PartitionStyle is the first 4 bytes; for style 2 (RAW) Dynamic stays false.
			data.PartStyle = BitConverter.ToInt32(info, 0);
			// For MBR the partition type byte follows the common header (offset 32); dynamic disks
			// use PARTITION_LDM (0x42). For GPT the type GUID is compared with the LDM data GUID.
			if (data.PartStyle == 0) {
				data.Dynamic = info[32] == 0x42;
			} else if (data.PartStyle == 1) {
				data.Dynamic = new Guid(SubArray(info, 32, 16)) == new Guid("af9b60a0-1431-4f62-bc68-3311714a69ad");
			}
			return data;
		}

		static byte[] SubArray(byte[] a, int offset, int length)
		{
			byte[] r = new byte[length];
			Array.Copy(a, offset, r, 0, length);
			return r;
		}

		/// <summary>NTFS volume data (FSCTL_GET_NTFS_VOLUME_DATA).</summary>
		public class DriveGeoemetry
		{
			public string NTFSVersion;
			public long VolumeSerialNumber, NumberSectors, TotalClusters, FreeClusters, TotalReserved;
			public long BytesPerSector, BytesPerCluster, BytesPerFileRecordSegment, ClustersPerFileRecordSegment;
			public long MftValidDataLength, MftStartLcn, Mft2StartLcn, MftZoneStart, MftZoneEnd;
		}

		public static DriveGeoemetry GetGeometryData(string drive)
		{
			const uint FSCTL_GET_NTFS_VOLUME_DATA = 0x90064;
			// The first 96 bytes are NTFS_VOLUME_DATA_BUFFER, followed by the extended data read
			// below; if that part is not filled the version reads as 0.0.
			byte[] b = VolumeIoControl(drive, FSCTL_GET_NTFS_VOLUME_DATA, 128);
			DriveGeoemetry d = new DriveGeoemetry {
				VolumeSerialNumber = BitConverter.ToInt64(b, 0),
				NumberSectors = BitConverter.ToInt64(b, 8),
				TotalClusters = BitConverter.ToInt64(b, 16),
				FreeClusters = BitConverter.ToInt64(b, 24),
				TotalReserved = BitConverter.ToInt64(b, 32),
				BytesPerSector = BitConverter.ToUInt32(b, 40),
				BytesPerCluster = BitConverter.ToUInt32(b, 44),
				BytesPerFileRecordSegment = BitConverter.ToUInt32(b, 48),
				ClustersPerFileRecordSegment = BitConverter.ToUInt32(b, 52),
				MftValidDataLength = BitConverter.ToInt64(b, 56),
				MftStartLcn = BitConverter.ToInt64(b, 64),
				Mft2StartLcn = BitConverter.ToInt64(b, 72),
				MftZoneStart = BitConverter.ToInt64(b, 80),
				MftZoneEnd = BitConverter.ToInt64(b, 88),
			};
			// NTFS_EXTENDED_VOLUME_DATA follows at offset 96: ByteCount, MajorVersion, MinorVersion.
			d.NTFSVersion = BitConverter.ToUInt16(b, 100) + "." + BitConverter.ToUInt16(b, 102);
			// NTFSVersion is major and minor joined by a dot, e.g. "3.1"; 4-byte fields above are
			// widened to long.
			return d;
		}

		#endregion
	}
}
