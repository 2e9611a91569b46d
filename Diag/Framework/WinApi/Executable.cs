/*
 * Classifies a file as an NE, console PE, windowed PE or DOS executable, or as none. It first asks
 * the shell through SHGetFileInfo with the exe-type flag, optionally inside a DisableWow64 scope.
 * When the shell gives no known signature or cannot be loaded, it reads the DOS and NT headers
 * straight from the file, and when those do not match it falls back to a fixed extension list.
 * Each header struct is filled by reading its marshaled size in bytes and converting those bytes
 * with Marshal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Alvovio.Diag.Framework.WinApi
{
	public class Executable
	{
		[DllImport("Shell32.dll")]
		private static extern UIntPtr SHGetFileInfo(
				string pszPath,
				UInt32 dwFileAttributes,
				IntPtr psfi,
				UInt32 cbFileInfo,
				UInt32 uFlags
		);

		public static bool IsExecutable(string file, bool disableWow64)
		{
			// Any result other than None counts, including a result that comes only from the
			// extension fallback.
			return ExecutableFileType(file, disableWow64) != WinApi.ExecutableFileType.None;
		}

		public static ExecutableFileType ExecutableFileType(string path, bool disableWow64 = false)
		{
			bool wow64_disabled_local = disableWow64;
			// The whole lookup, header fallback included, runs inside this scope, and the using
			// block restores redirection on every return from the switch.
			using (var wow64 = new DisableWow64(wow64_disabled_local))
			{
				uint flags = 0x2000; // SHGFI_EXETYPE
				uint shval;
				try
				{
					shval = (uint)SHGetFileInfo(path, 0, IntPtr.Zero, 0, flags);
				}
				catch (DllNotFoundException)
				{
					// No shell here (not Windows): the headers are read directly below.
					shval = 0;
				}
				// The low word holds the signature and the high word holds further data. A PE with
				// a zero high word is reported as a console program, and any other PE as windowed.
				uint lo_word = (shval & 0x0000FFFF);
				switch (lo_word)
				{
					case 0x454E: // "NE"
						return WinApi.ExecutableFileType.Ne;
					case 0x4550: // "PE"
						if ((shval & 0xFFFF0000) == 0)
						{
							return WinApi.ExecutableFileType.ConsolePE;
						}
						return WinApi.ExecutableFileType.WindowsPE;
					case IMAGE_DOS_SIGNATURE:
						return WinApi.ExecutableFileType.Dos;
					default:
						// A zero result, an unknown low word or a missing shell library all end up
						// here.
						return ExecutableFileTypeFromHeader(path);
				}
			}
		}

		private static ExecutableFileType ExecutableFileTypeFromHeader(string file)
		{
			// A missing file gives None without reaching the extension check.
			if (!File.Exists(file))
			{
				return WinApi.ExecutableFileType.None;
			}

			try
			{
				using (var stream = File.OpenRead(file))
				{

					IMAGE_DOS_HEADER dosHeader;
					if (!TryReadDosHeader(stream, out dosHeader) || dosHeader.e_magic != IMAGE_DOS_SIGNATURE)
					{
						// Example: a text file named run.bat has no valid DOS magic, so it is
						// classified by extension and comes back WindowsPE, while the same file
						// named run.txt gives None.
						return FromExt(file);
					}

					IMAGE_NT_HEADERS ntHeaders;
					// e_lfanew is the offset of the NT headers. A value past the end makes the
					// read come up short, and a negative one makes Seek throw, which the outer
					// catch turns into None.
					if (!TryReadNtHeaders(stream, dosHeader, out ntHeaders) || ntHeaders.Signature != IMAGE_NT_SIGNATURE)
					{
						return FromExt(file);
					}

					//pkgac64 doesn't have the subsystem field populated, so check the DLL Charactristics
					//before switching.
					if ((ntHeaders.FileHeader.Characteristics & IMAGE_FILE_DLL) == IMAGE_FILE_DLL)
						return WinApi.ExecutableFileType.WindowsPE;
						
					// Only the machine types listed here are checked further. The headers are read
					// again from e_lfanew at the width that matches the machine, and only the
					// optional header's Magic is compared.
					switch (ntHeaders.FileHeader.Machine)
					{
						case IMAGE_FILE_MACHINE_I386:
							IMAGE_NT_HEADERS32 ntHeaders32;
							// Needs 120 bytes from e_lfanew: 24 for the signature and file header,
							// plus the 96-byte optional header.
							if (!TryReadNtHeader32(stream, dosHeader, out ntHeaders32))
							{
								return FromExt(file);
							}
							return ntHeaders32.OptionalHeader.Magic == IMAGE_NT_OPTIONAL_HDR32_MAGIC
								? WinApi.ExecutableFileType.WindowsPE : FromExt(file);
						case IMAGE_FILE_MACHINE_IA64:
						case IMAGE_FILE_MACHINE_AMD64:
							IMAGE_NT_HEADERS64 ntHeaders64;
							// Needs 136 bytes from e_lfanew: 24, plus the 112-byte 64-bit optional
							// header.
							if (!TryReadNtHeader64(stream, dosHeader, out ntHeaders64))
							{
								return FromExt(file);
							}
							return ntHeaders64.OptionalHeader.Magic == IMAGE_NT_OPTIONAL_HDR64_MAGIC
								? WinApi.ExecutableFileType.WindowsPE : FromExt(file);
						default:
							return FromExt(file);
					}
				}
			}
			catch
			{
				// Any failure while opening, seeking or reading, such as a file locked by another
				// process, is reported as None.
				return WinApi.ExecutableFileType.None;
			}
		}
		
		/// <summary>
		/// Matched with the exact, case-sensitive List.Contains, so a file ending in .EXE gives
		/// None here.
		/// </summary>
		private static readonly List<string> _ExtList = new List<string> {".exe", ".bat", ".com", ".pif", ".scr", ".dll", ".vbs", ".sys"};
		private static ExecutableFileType FromExt(string path)
		{
			string extension = System.IO.Path.GetExtension(path);
			if (string.IsNullOrEmpty(extension))
				return WinApi.ExecutableFileType.None;

			return _ExtList.Contains(extension) ? WinApi.ExecutableFileType.WindowsPE : WinApi.ExecutableFileType.None;
		}

		private static bool TryReadDosHeader(Stream stream, out IMAGE_DOS_HEADER dosHeader)
		{
			// Each header read seeks first, so no read depends on where the previous one left the
			// stream.
			stream.Seek(0, SeekOrigin.Begin);
			return TryReadStruct(stream, out dosHeader);
		}

		private static bool TryReadNtHeaders(Stream stream, IMAGE_DOS_HEADER dosHeader, out IMAGE_NT_HEADERS ntHeaders)
		{
			stream.Seek(dosHeader.e_lfanew, SeekOrigin.Begin);
			return TryReadStruct(stream, out ntHeaders);
		}

		private static bool TryReadNtHeader32(Stream stream, IMAGE_DOS_HEADER dosHeader, out IMAGE_NT_HEADERS32 ntHeaders32)
		{
			stream.Seek(dosHeader.e_lfanew, SeekOrigin.Begin);
			return TryReadStruct(stream, out ntHeaders32);
		}

		private static bool TryReadNtHeader64(Stream stream, IMAGE_DOS_HEADER dosHeader, out IMAGE_NT_HEADERS64 ntHeaders64)
		{
			stream.Seek(dosHeader.e_lfanew, SeekOrigin.Begin);
			return TryReadStruct(stream, out ntHeaders64);
		}

		private static bool TryReadStruct<T>(Stream stream, out T item)
		{
			IntPtr ptr = IntPtr.Zero;
			try
			{
				// The struct's marshaled size decides how many bytes are read. A short read gives
				// false and a default struct.
				int size = Marshal.SizeOf(typeof(T));
				ptr = Marshal.AllocCoTaskMem(size);
				byte[] currDirBuffer = new byte[size];
				if (stream.Read(currDirBuffer, 0, size) != size)
				{
					item = default(T);
					return false;
				}
				// The bytes are copied to unmanaged memory so that PtrToStructure can map them
				// onto the struct's fields in order. The finally block frees that memory on every
				// path, short reads included.
				Marshal.Copy(currDirBuffer, 0, ptr, size);

				item = (T)Marshal.PtrToStructure(ptr, typeof(T));
				return true;
			}
			finally
			{
				if (ptr != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(ptr);
				}
			}
		}

		// http://msdn.microsoft.com/en-us/magazine/cc301805.aspx
		private const ushort IMAGE_DOS_SIGNATURE = 0x5A4D; /* PE DOS MZ header magic number */
		private const uint IMAGE_NT_SIGNATURE = 0x00004550; /* PE NT signature ("PE\0\0") */

		private const ushort IMAGE_FILE_MACHINE_I386 = 0x014c;
		private const ushort IMAGE_FILE_MACHINE_IA64 = 0x0200;
		private const ushort IMAGE_FILE_MACHINE_AMD64 = 0x8664;

		private const ushort IMAGE_NT_OPTIONAL_HDR32_MAGIC = 0x010b;
		private const ushort IMAGE_NT_OPTIONAL_HDR64_MAGIC = 0x020b;

		private const ushort IMAGE_FILE_DLL = 0x2000;

		/// <summary>
		/// 64 bytes in all: fourteen UInt16 fields, then reserved words declared as UInt32 fields,
		/// put e_lfanew at offset 60. The unused private fields hold the places of the fields that
		/// are read.
		/// </summary>
		private struct IMAGE_DOS_HEADER
		{
			internal readonly UInt16 e_magic;
			private readonly UInt16 e_cblp;
			private readonly UInt16 e_cp;
			private readonly UInt16 e_crlc;
			private readonly UInt16 e_cparhdr;
			private readonly UInt16 e_minalloc;
			private readonly UInt16 e_maxalloc;
			private readonly UInt16 e_ss;
			private readonly UInt16 e_sp;
			private readonly UInt16 e_csum;
			private readonly UInt16 e_ip;
			private readonly UInt16 e_cs;
			private readonly UInt16 e_lfarlc;
			private readonly UInt16 e_ovno;
			private readonly UInt32 e_res1a;
			private readonly UInt32 e_res1b;
			private readonly UInt16 e_oemid;
			private readonly UInt16 e_oeminfo;
			private readonly UInt32 e_res2a;
			private readonly UInt32 e_res2b;
			private readonly UInt32 e_res2c;
			private readonly UInt32 e_res2d;
			private readonly UInt32 e_res2e;
			internal readonly Int32 e_lfanew;
		};

		/// <summary>
		/// 20 bytes, with Machine at offset 0 and Characteristics at offset 18.
		/// </summary>
		private struct IMAGE_FILE_HEADER
		{
			internal readonly UInt16 Machine;
			private readonly UInt16 NumberOfSections;
			private readonly UInt32 TimeDateStamp;
			private readonly UInt32 PointerToSymbolTable;
			private readonly UInt32 NumberOfSymbols;
			private readonly UInt16 SizeOfOptionalHeader;
			internal readonly UInt16 Characteristics;
		}

		/// <summary>
		/// The common 24-byte prefix, enough to check the signature, machine and characteristics
		/// before the width is chosen.
		/// </summary>
		struct IMAGE_NT_HEADERS
		{
			internal readonly UInt32 Signature;
			internal IMAGE_FILE_HEADER FileHeader;
		}

		struct IMAGE_NT_HEADERS32
		{
			private readonly UInt32 Signature;
			private readonly IMAGE_FILE_HEADER FileHeader;
			internal IMAGE_OPTIONAL_HEADER32 OptionalHeader;
		}

		struct IMAGE_NT_HEADERS64
		{
			private readonly UInt32 Signature;
			private readonly IMAGE_FILE_HEADER FileHeader;
			internal IMAGE_OPTIONAL_HEADER64 OptionalHeader;
		}

		/// <summary>
		/// 96 bytes with Magic first, and only Magic is read.
		/// </summary>
		private struct IMAGE_OPTIONAL_HEADER32
		{
			internal readonly UInt16 Magic;
			private readonly Byte MajorLinkerVersion;
			private readonly Byte MinorLinkerVersion;
			private readonly UInt32 SizeOfCode;
			private readonly UInt32 SizeOfInitializedData;
			private readonly UInt32 SizeOfUninitializedData;
			private readonly UInt32 AddressOfEntryPoint;
			private readonly UInt32 BaseOfCode;
			private readonly UInt32 BaseOfData;
			private readonly UInt32 ImageBase;
			private readonly UInt32 SectionAlignment;
			private readonly UInt32 FileAlignment;
			private readonly UInt16 MajorOperatingSystemVersion;
			private readonly UInt16 MinorOperatingSystemVersion;
			private readonly UInt16 MajorImageVersion;
			private readonly UInt16 MinorImageVersion;
			private readonly UInt16 MajorSubsystemVersion;
			private readonly UInt16 MinorSubsystemVersion;
			private readonly UInt32 Win32VersionValue;
			private readonly UInt32 SizeOfImage;
			private readonly UInt32 SizeOfHeaders;
			private readonly UInt32 CheckSum;
			private readonly UInt16 Subsystem;
			private readonly UInt16 DllCharacteristics;
			private readonly UInt32 SizeOfStackReserve;
			private readonly UInt32 SizeOfStackCommit;
			private readonly UInt32 SizeOfHeapReserve;
			private readonly UInt32 SizeOfHeapCommit;
			private readonly UInt32 LoaderFlags;
			private readonly UInt32 NumberOfRvaAndSizes;
		};

		/// <summary>
		/// 112 bytes: ImageBase and the four stack and heap sizes are UInt64, and the other fields
		/// match the 32-bit form except that BaseOfData is absent.
		/// </summary>
		private struct IMAGE_OPTIONAL_HEADER64
		{
			internal readonly UInt16 Magic;
			private readonly Byte MajorLinkerVersion;
			private readonly Byte MinorLinkerVersion;
			private readonly UInt32 SizeOfCode;
			private readonly UInt32 SizeOfInitializedData;
			private readonly UInt32 SizeOfUninitializedData;
			private readonly UInt32 AddressOfEntryPoint;
			private readonly UInt32 BaseOfCode;
			private readonly UInt64 ImageBase;
			private readonly UInt32 SectionAlignment;
			private readonly UInt32 FileAlignment;
			private readonly UInt16 MajorOperatingSystemVersion;
			private readonly UInt16 MinorOperatingSystemVersion;
			private readonly UInt16 MajorImageVersion;
			private readonly UInt16 MinorImageVersion;
			private readonly UInt16 MajorSubsystemVersion;
			private readonly UInt16 MinorSubsystemVersion;
			private readonly UInt32 Win32VersionValue;
			private readonly UInt32 SizeOfImage;
			private readonly UInt32 SizeOfHeaders;
			private readonly UInt32 CheckSum;
			private readonly UInt16 Subsystem;
			private readonly UInt16 DllCharacteristics;
			private readonly UInt64 SizeOfStackReserve;
			private readonly UInt64 SizeOfStackCommit;
			private readonly UInt64 SizeOfHeapReserve;
			private readonly UInt64 SizeOfHeapCommit;
			private readonly UInt32 LoaderFlags;
			private readonly UInt32 NumberOfRvaAndSizes;
		};
	}
}
