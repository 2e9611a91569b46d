/*
 * Enumerates file system filters and their instances through fltlib.dll and turns the native
 * records into MiniFlt and MiniFltInst objects. Each listing allocates one 64 KiB unmanaged
 * buffer, calls the FindFirst function once and FindNext until a non-zero result, and walks the
 * chained entries of every fill with Entries. ReadString reads strings through offset and length
 * fields relative to each entry. ERROR_NO_MORE_ITEMS ends a listing normally; any other failure
 * code is thrown as a COMException after finally has released the find handle and buffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// One file system filter as the filter manager lists it (what "fltmc filters" shows).
    /// </summary>
    public class MiniFlt
    {
        public string FilterName { get; set; }
        public int InstanceCount { get; set; }
        public string Altitude { get; set; }
        public int Frame { get; set; }
        public bool LegacyFilter { get; set; }

        public override string ToString()
        {
            // Example: a minifilter "A" with 3 instances at altitude "100" in frame 0 prints "A 3
            // 100 0"; a legacy one gets " legacy" appended.
            return string.Format("{0} {1} {2} {3}{4}", FilterName, InstanceCount, Altitude, Frame, LegacyFilter ? " legacy" : "");
        }
    }

    /// <summary>
    /// One instance of a minifilter on a volume (what "fltmc instances" shows).
    /// </summary>
    public class MiniFltInst
    {
        public string FilterName { get; set; }
        public string Name { get; set; }
        public string Altitude { get; set; }
        public int Frame { get; set; }
        public string VolumeName { get; set; }
        public string DriveLetter { get; set; }
        /// <summary>"Detached" for an instance on a detached volume, else empty.</summary>
        public string Status { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4} {5} {6}", FilterName, VolumeName, DriveLetter, Altitude, Name, Frame, Status);
        }
    }

    /// <summary>
    /// Lists filters and filter instances through the filter manager library (fltlib.dll).
    /// </summary>
    public static class MiniFilterInformation
    {
        const int FilterAggregateStandardInformation = 2;
        const int InstanceAggregateStandardInformation = 3;
        const uint FLTFL_ASI_IS_MINIFILTER = 1;
        const uint FLTFL_IASIM_DETACHED_VOLUME = 1;
        /// <summary>
        /// The HRESULT form of the end-of-list result; any other non-zero result is treated as an
        /// error.
        /// </summary>
        const int ERROR_NO_MORE_ITEMS = unchecked((int)0x80070103);
        /// <summary>
        /// One buffer of this size is reused for every FindFirst and FindNext call of a listing.
        /// </summary>
        const int BufferSize = 64 * 1024;

        [DllImport("fltlib.dll")]
        static extern int FilterFindFirst(int informationClass, IntPtr buffer, uint bufferSize, out uint bytesReturned, out IntPtr filterFind);
        [DllImport("fltlib.dll")]
        static extern int FilterFindNext(IntPtr filterFind, int informationClass, IntPtr buffer, uint bufferSize, out uint bytesReturned);
        [DllImport("fltlib.dll")]
        static extern int FilterFindClose(IntPtr filterFind);
        [DllImport("fltlib.dll", CharSet = CharSet.Unicode)]
        static extern int FilterInstanceFindFirst(string filterName, int informationClass, IntPtr buffer, uint bufferSize, out uint bytesReturned, out IntPtr instanceFind);
        [DllImport("fltlib.dll")]
        static extern int FilterInstanceFindNext(IntPtr instanceFind, int informationClass, IntPtr buffer, uint bufferSize, out uint bytesReturned);
        [DllImport("fltlib.dll")]
        static extern int FilterInstanceFindClose(IntPtr instanceFind);
        [DllImport("fltlib.dll", CharSet = CharSet.Unicode)]
        static extern int FilterGetDosName(string volumeName, StringBuilder dosName, uint dosNameBufferSize);

        /// <summary>
        /// Both the byte length and the start offset are 16-bit fields at the given positions, and
        /// the offset counts from the entry start; a length of 20 bytes yields 10 characters.
        /// </summary>
        static string ReadString(IntPtr entry, int lengthOffset, int bufferOffsetOffset)
        {
            int length = (ushort)Marshal.ReadInt16(entry, lengthOffset);
            int offset = (ushort)Marshal.ReadInt16(entry, bufferOffsetOffset);
            return length == 0 ? string.Empty : Marshal.PtrToStringUni(IntPtr.Add(entry, offset), length / 2);
        }

        /// <summary>
        /// Returns every registered filter; throws a COMException when the filter manager fails.
        /// </summary>
        public static List<MiniFlt> ListAllminiFilters()
        {
            var filters = new List<MiniFlt>();
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            // Starts as IntPtr.Zero so that finally calls FilterFindClose only when a handle value
            // came back.
            IntPtr find = IntPtr.Zero;
            try
            {
                uint returned;
                int hr = FilterFindFirst(FilterAggregateStandardInformation, buffer, BufferSize, out returned, out find);
                while (hr == 0)
                {
                    // One successful call can leave several chained entries in the buffer; all are
                    // read before the next call overwrites it.
                    foreach (IntPtr entry in Entries(buffer))
                        filters.Add(ReadFilter(entry));
                    hr = FilterFindNext(find, FilterAggregateStandardInformation, buffer, BufferSize, out returned);
                }
                // ERROR_NO_MORE_ITEMS is the normal end; any other code, a failing first call
                // included, throws.
                if (hr != ERROR_NO_MORE_ITEMS)
                    Marshal.ThrowExceptionForHR(hr);
            }
            finally
            {
                if (find != IntPtr.Zero)
                    FilterFindClose(find);
                // The buffer is freed after the handle is closed, on success and on exception
                // alike.
                Marshal.FreeHGlobal(buffer);
            }
            return filters;
        }

        /// <summary>
        /// The entries the filter manager wrote into one buffer: each starts with the offset of the next, 0 at the last.
        /// </summary>
        static IEnumerable<IntPtr> Entries(IntPtr buffer)
        {
            IntPtr entry = buffer;
            while (true)
            {
                yield return entry;
                // next is a byte offset from the current entry, not from the buffer start.
                int next = Marshal.ReadInt32(entry, 0);
                if (next == 0)
                    yield break;
                entry = IntPtr.Add(entry, next);
            }
        }

        static MiniFlt ReadFilter(IntPtr entry)
        {
            // This flag bit of the flags word at offset 4 decides which of the two record layouts
            // follows.
            uint flags = (uint)Marshal.ReadInt32(entry, 4);
            if ((flags & FLTFL_ASI_IS_MINIFILTER) != 0)
            {
                return new MiniFlt
                {
                    Frame = Marshal.ReadInt32(entry, 12),
                    InstanceCount = Marshal.ReadInt32(entry, 16),
                    FilterName = ReadString(entry, 20, 22),
                    Altitude = ReadString(entry, 24, 26),
                    LegacyFilter = false,
                };
            }
            // Legacy layout: name and altitude lie at other offsets, and Frame and InstanceCount
            // stay 0.
            return new MiniFlt
            {
                FilterName = ReadString(entry, 12, 14),
                Altitude = ReadString(entry, 16, 18),
                LegacyFilter = true,
            };
        }

        /// <summary>
        /// Returns the instances of one minifilter; throws a COMException when the filter manager
        /// fails.
        /// </summary>
        public static List<MiniFltInst> ListMiniFilterInstance(string filterName)
        {
            var instances = new List<MiniFltInst>();
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            IntPtr find = IntPtr.Zero;
            try
            {
                uint returned;
                int hr = FilterInstanceFindFirst(filterName, InstanceAggregateStandardInformation, buffer, BufferSize, out returned, out find);
                while (hr == 0)
                {
                    // Only entries whose flags word at offset 4 has bit 1 set are read; the rest
                    // are skipped.
                    foreach (IntPtr entry in Entries(buffer))
                        if (((uint)Marshal.ReadInt32(entry, 4) & FLTFL_ASI_IS_MINIFILTER) != 0)
                            instances.Add(ReadInstance(entry));
                    hr = FilterInstanceFindNext(find, InstanceAggregateStandardInformation, buffer, BufferSize, out returned);
                }
                if (hr != ERROR_NO_MORE_ITEMS)
                    Marshal.ThrowExceptionForHR(hr);
            }
            finally
            {
                if (find != IntPtr.Zero)
                    FilterInstanceFindClose(find);
                Marshal.FreeHGlobal(buffer);
            }
            return instances;
        }

        static MiniFltInst ReadInstance(IntPtr entry)
        {
            // The detached bit is read from a separate flags word at offset 8, not the word tested
            // before ReadInstance is called.
            var inst = new MiniFltInst
            {
                Status = ((uint)Marshal.ReadInt32(entry, 8) & FLTFL_IASIM_DETACHED_VOLUME) != 0 ? "Detached" : string.Empty,
                Frame = Marshal.ReadInt32(entry, 12),
                Name = ReadString(entry, 20, 22),
                Altitude = ReadString(entry, 24, 26),
                VolumeName = ReadString(entry, 28, 30),
                FilterName = ReadString(entry, 32, 34),
                DriveLetter = string.Empty,
            };
            // When the volume name is empty or FilterGetDosName fails, DriveLetter keeps its empty
            // default.
            var dosName = new StringBuilder(260);
            if (!string.IsNullOrEmpty(inst.VolumeName) && FilterGetDosName(inst.VolumeName, dosName, (uint)dosName.Capacity) == 0)
                inst.DriveLetter = dosName.ToString();
            return inst;
        }
    }
}
