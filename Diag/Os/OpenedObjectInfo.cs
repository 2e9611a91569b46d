/*
 * Lists the handles one process holds by reading the system-wide handle table and keeping the
 * entries whose owner id matches. Each matching handle is duplicated into this process so that
 * NtQueryObject can report its type and name, and the copy is closed right after.
 * QuerySystemHandles grows its buffer until the table fits, and QueryObjectString decodes the
 * counted string both queries return. The target process and the table buffer are released in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// One handle that a process holds open, with the kind and name of the object behind it.
    /// </summary>
    public class OpenedObjectInfo
    {
        /// <summary>
        /// The kernel object kinds, named as the system names them; any other kind is Other.
        /// </summary>
        public enum ObjectType
        {
            /// <summary>
            /// Names must match the system type names exactly, because GetObjectsOpenedBy maps them
            /// with a case-sensitive Enum.TryParse; unlisted types become Other.
            /// </summary>
            Other = 0,
            File = 1,
            Directory = 2,
            Key = 3,
            Section = 4,
            Mutant = 5,
            Event = 6,
            Semaphore = 7,
            Thread = 8,
            Process = 9,
            Token = 10,
        }

        public long HandleID { get; private set; }
        public string Name { get; private set; }
        public ObjectType Type { get; private set; }
        public int OwnerID { get; private set; }

        const int SystemExtendedHandleInformation = 64;
        const int ObjectNameInformation = 1;
        const int ObjectTypeInformation = 2;
        const int STATUS_INFO_LENGTH_MISMATCH = unchecked((int)0xC0000004);
        const uint PROCESS_DUP_HANDLE = 0x0040;
        const uint DUPLICATE_SAME_ACCESS = 0x2;
        const uint FILE_TYPE_DISK = 1;

        [DllImport("ntdll.dll")]
        static extern int NtQuerySystemInformation(int informationClass, IntPtr information, int informationLength, out int returnLength);
        [DllImport("ntdll.dll")]
        static extern int NtQueryObject(IntPtr handle, int informationClass, IntPtr information, int informationLength, out int returnLength);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool DuplicateHandle(IntPtr sourceProcess, IntPtr sourceHandle, IntPtr targetProcess, out IntPtr targetHandle, uint desiredAccess, bool inheritHandle, uint options);
        [DllImport("kernel32.dll")]
        static extern IntPtr GetCurrentProcess();
        [DllImport("kernel32.dll")]
        static extern bool CloseHandle(IntPtr handle);
        [DllImport("kernel32.dll")]
        static extern uint GetFileType(IntPtr file);

        /// <summary>
        /// Lists the handles of process pid. A file handle that is not a disk file (a pipe, a
        /// console) keeps an empty name, because asking for its name can block.
        /// </summary>
        public static List<OpenedObjectInfo> GetObjectsOpenedBy(int pid)
        {
            var list = new List<OpenedObjectInfo>();
            IntPtr process = OpenProcess(PROCESS_DUP_HANDLE, false, pid);
            // A process that cannot be opened with PROCESS_DUP_HANDLE throws instead of yielding
            // an empty list.
            if (process == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

            IntPtr handles = IntPtr.Zero;
            try
            {
                handles = QuerySystemHandles();
                // The table starts with a pointer-sized entry count and one more pointer-sized
                // field; entries follow.
                long count = Marshal.ReadIntPtr(handles).ToInt64();
                // Each entry holds three pointer-sized fields (object, owner process id, handle
                // value) plus 16 bytes; on 64-bit that is 40 bytes, so entry i starts at 16 + 40 *
                // i.
                int entrySize = 3 * IntPtr.Size + 16;
                IntPtr entry = IntPtr.Add(handles, 2 * IntPtr.Size);
                for (long i = 0; i < count; i++, entry = IntPtr.Add(entry, entrySize))
                {
                    if (Marshal.ReadIntPtr(entry, IntPtr.Size).ToInt64() != pid)
                        continue;

                    IntPtr handleValue = Marshal.ReadIntPtr(entry, 2 * IntPtr.Size);
                    IntPtr dup;
                    // Handles that cannot be duplicated are left out of the list without error.
                    if (!DuplicateHandle(process, handleValue, GetCurrentProcess(), out dup, 0, false, DUPLICATE_SAME_ACCESS))
                        continue;
                    try
                    {
                        var info = new OpenedObjectInfo { HandleID = handleValue.ToInt64(), OwnerID = pid, Name = string.Empty };
                        string typeName = QueryObjectString(dup, ObjectTypeInformation);
                        ObjectType type;
                        // A failed type query returns an empty string, which does not parse and
                        // becomes Other.
                        info.Type = Enum.TryParse(typeName, out type) ? type : ObjectType.Other;
                        if (info.Type != ObjectType.File || GetFileType(dup) == FILE_TYPE_DISK)
                            info.Name = QueryObjectString(dup, ObjectNameInformation);
                        list.Add(info);
                    }
                    finally
                    {
                        CloseHandle(dup);
                    }
                }
            }
            finally
            {
                if (handles != IntPtr.Zero)
                    Marshal.FreeHGlobal(handles);
                CloseHandle(process);
            }
            return list;
        }

        static IntPtr QuerySystemHandles()
        {
            // On STATUS_INFO_LENGTH_MISMATCH the size becomes the larger of double and needed plus
            // 64 KiB: starting at 1 MiB with needed 3 MiB, the retry uses 3 MiB + 64 KiB, leaving
            // room for the table to grow between calls.
            int size = 1024 * 1024;
            while (true)
            {
                IntPtr buffer = Marshal.AllocHGlobal(size);
                int needed;
                int status = NtQuerySystemInformation(SystemExtendedHandleInformation, buffer, size, out needed);
                if (status == 0)
                    return buffer;
                // Every failed attempt frees its buffer, so the caller owns only the buffer
                // returned on success.
                Marshal.FreeHGlobal(buffer);
                if (status != STATUS_INFO_LENGTH_MISMATCH)
                    throw new System.ComponentModel.Win32Exception(status);
                size = Math.Max(size * 2, needed + 64 * 1024);
            }
        }

        /// <summary>
        /// Both the name and the type information start with a UNICODE_STRING.
        /// </summary>
        static string QueryObjectString(IntPtr handle, int informationClass)
        {
            int size = 2048;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                int needed;
                // The buffer is fixed at 2048 bytes with no retry; any non-zero status, a
                // too-small buffer included, yields an empty string.
                if (NtQueryObject(handle, informationClass, buffer, size, out needed) != 0)
                    return string.Empty;
                int length = (ushort)Marshal.ReadInt16(buffer);
                // The 16-bit byte count sits at offset 0 and the text pointer at IntPtr.Size
                // because of alignment; the text is copied before finally frees the buffer.
                IntPtr text = Marshal.ReadIntPtr(buffer, IntPtr.Size);
                return length == 0 || text == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(text, length / 2);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
