/*
 * Keeps a fixed header struct T at the start of one unmanaged memory block, followed by
 * variable-length data that is read and written through a moving byte cursor. The header lives in
 * a managed Box and the two copies are synchronised lazily. The Header getter marks the managed
 * copy dirty, and converting to IntPtr marks the unmanaged copy dirty, so each side is recopied
 * only when the other may have changed it. Typed Read and Write calls, and their At forms that
 * first move the cursor, step the cursor past each item. Subclasses can marshal extra data through
 * the two Copy hooks.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;


namespace Alvovio.Diag.Framework.WinApi
{

    public class VariableLengthStructure<T> : IDisposable where T: struct
    {
        /// <summary>
        /// Selects which block class backs the memory that the sizing constructors allocate; the
        /// memory-block constructor uses the caller's block instead.
        /// </summary>
        public enum VLSMemoryBlockType
        {
            CoTaskMem,
            HGlobal
        }

        /// <summary>
        /// Reference wrapper for the header. Because T is a struct, a property returning T would
        /// hand out a copy, whereas Header.t can be assigned field by field in place.
        /// </summary>
        public class Box
        {
            public T t;

            internal Box(ref T initial_data)
            {
                t = initial_data;
            }

            internal Box()
            {
            }
        }

        Box _header = new Box();
        /// <summary>
        /// Adopts an existing block and loads the header from its first bytes. A block shorter than
        /// the header is first reallocated to header size, so PtrToStructure has enough memory to
        /// read.
        /// </summary>
        public VariableLengthStructure(UnmanagedMemoryBlock data)
        {
            if (data.Length < FirstAvailableOffset)
            {
                data.Reallocate(FirstAvailableOffset);
            }
            _data = data;
            CopyFromUnmanaged();
            // The cursor starts just past the header. Offset 0 can't be used, because CheckFit and
            // ExpandToFit reject offsets of zero or less.
            _current_offset = FirstAvailableOffset;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public VariableLengthStructure(int total_length = -1,VLSMemoryBlockType type = VLSMemoryBlockType.HGlobal)
        {
            if (total_length < FirstAvailableOffset)
            {
                total_length = FirstAvailableOffset;
            }

            if (type == VLSMemoryBlockType.HGlobal)
            {
                _data = new HGlobalMemoryBlock(total_length);
            }
            else
            {
                _data = new CoTaskMemBlock(total_length);
            }
            CopyToUnmanaged();
            _current_offset = FirstAvailableOffset;

        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public VariableLengthStructure(ref T initial_data, int total_length = -1, VLSMemoryBlockType type = VLSMemoryBlockType.HGlobal)
        {
            _header.t = initial_data;
            if (total_length < FirstAvailableOffset)
            {
                total_length = FirstAvailableOffset;
            }

            if (type == VLSMemoryBlockType.HGlobal)
            {
                _data = new HGlobalMemoryBlock(total_length);
            }
            else
            {
                _data = new CoTaskMemBlock(total_length);
            }
            CopyToUnmanaged();
            _current_offset = FirstAvailableOffset;
        }

        /// <summary>
        /// The finalizer also disposes the block, so a structure that is never disposed still hands
        /// its block to Dispose when collected.
        /// </summary>
        ~VariableLengthStructure()
        {
            Dispose();
        }

        /// <summary>
        /// Setting _data to null makes later calls, including the finalizer's, skip the block's
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if (_data != null)
            {
                _data.Dispose();
            }
            _data = null;
        }


        /// <summary>
        /// Reads n consecutive items through Read, so the cursor ends n item sizes further on; n of
        /// 0 returns an empty array.
        /// </summary>
        public S[] ReadArray<S>(int n) where S : struct
        {
            S[] a = new S[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = Read<S>();
            }
            return a;
        }

        public S[] ReadArrayAt<S>(int offset, int n) where S : struct
        {
            _current_offset = offset;
            return ReadArray<S>(n);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public int WriteArray<S>(S[] values, int value_offset = 0, int n = -1) where S: struct
        {
            if (values == null || values.Length == 0)
            {
                return _current_offset;
            }

            if (n < 0)
            {
                n = values.Length - value_offset;
            }

            int s = Marshal.SizeOf(values[value_offset]);
            ExpandTo(_current_offset + s * n);
            for (int i = 0; i < n; i++)
            {
                Write<S>(values[value_offset + i]);
            }
            return _current_offset;
        }

        public int WriteArrayAt<S>(int offset, S[] values, int value_offset = 0, int n = -1) where S : struct
        {
            _current_offset = offset;
            return WriteArray(values, value_offset, n);
        }


        /// <summary>
        /// Reads an ANSI string at the cursor. With n_bytes below 0 the length comes from scanning
        /// for a zero byte, and that terminator is skipped too: for example, bytes a, b, c, 0 give
        /// "abc" and move the cursor by 4. A given n_bytes must fit and is decoded as it is.
        /// </summary>
        public string ReadAnsiString(int n_bytes = -1)
        {
            // With size 0 this only validates the cursor, throwing if it is 0 or less or past the
            // end.
            CheckFit(0);

            bool ignore_null = n_bytes < 0;
            if (ignore_null)
            {
                n_bytes = GetStringLengthInBytes(1);
                // A length equal to all remaining bytes is treated as having no terminator, so the
                // cursor isn't moved past one.
                if (n_bytes == BytesLeft)
                {
                    ignore_null = false;
                }
            }
            else
            {
                CheckFit(n_bytes);
            }
            if (n_bytes == 0)
            {
                _current_offset += ignore_null ? 1 : 0;
                return "";
            }
            byte[] bytes = ReadArray<byte>(n_bytes);
            _current_offset += ignore_null ? 1 : 0;
            // Uses the same Encoding.Default as WriteAnsiString, so written strings read back the
            // same way.
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// An offset of 0 is taken as a null string pointer and returns null without moving the
        /// cursor.
        /// </summary>
        public string ReadAnsiStringAt(int offset, int length = -1)
        {
            if (offset == 0)
            {
                return null;
            }
            _current_offset = offset;
            return ReadAnsiString(length);
        }

        /// <summary>
        /// Encodes with Encoding.Default, optionally adding one zero byte, and returns the cursor
        /// after the last byte; a null value writes nothing.
        /// </summary>
        public int WriteAnsiString(string value, bool zero_terminated)
        {
            byte[] s = ConvertString(Encoding.Default, value, zero_terminated ? 1 : 0);
            return WriteArray(s);
        }

        public int WriteAnsiStringAt(int offset, string value, bool zero_terminated)
        {
            _current_offset = offset;
            return WriteAnsiString(value, zero_terminated);
        }




        /// <summary>
        /// Same scheme as ReadAnsiString but with two-byte UTF-16 units: for example, bytes h, 0,
        /// i, 0, 0, 0 give "hi" with a length of 4 and move the cursor by 6.
        /// </summary>
        public string ReadUnicodeString(int n_bytes = -1)
        {
            CheckFit(0);
            bool ignore_null = n_bytes < 0;

            if (ignore_null)
            {
                n_bytes = GetStringLengthInBytes(2);
                // The remaining bytes are rounded down to an even count to match what
                // GetStringLengthInBytes returns when it finds no zero unit.
                if (n_bytes == (BytesLeft & ~1))
                {
                    ignore_null = false;
                }
            }
            else
            {
                CheckFit(n_bytes);
            }

            if (n_bytes == 0)
            {
                _current_offset += ignore_null ? 2 : 0;
                return "";
            }

            byte[] bytes = ReadArray<byte>(n_bytes);
            _current_offset += ignore_null ? 2 : 0;
            return Encoding.Unicode.GetString(bytes);
        }

        public string ReadUnicodeStringAt(int offset, int length = -1)
        {
            if (offset == 0)
            {
                return null;
            }
            _current_offset = offset;
            return ReadUnicodeString(length);
        }

        /// <summary>
        /// Writes UTF-16LE bytes with an optional two-byte terminator; the returned cursor can
        /// serve as the start offset of the next field.
        /// </summary>
        public int WriteUnicodeString(string value, bool zero_terminated)
        {
            byte[] s = ConvertString(Encoding.Unicode, value, zero_terminated ? 2 : 0);
            return WriteArray(s);
        }

        public int WriteUnicodeStringAt(int offset, string value, bool zero_terminated)
        {
            _current_offset = offset;
            return WriteUnicodeString(value, zero_terminated);

        }




        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public S Read<S>() where S : struct
        {
            S result = new S();
            int struct_size = Marshal.SizeOf(result);
            CheckFit(struct_size);
            Type tt = typeof(S);
            if (tt == typeof(byte))
            {
                result = (S)(object)Marshal.ReadByte(_data, _current_offset);
            }
            else if (tt == typeof(Char) || tt == typeof(Int16) || tt == typeof(UInt16))
            {
                Int16 v16 = Marshal.ReadInt16(_data, _current_offset);
                result = tt == typeof(Char) ? (S)(object)unchecked((Char)v16) : tt == typeof(UInt16) ? (S)(object)unchecked((UInt16)v16) : (S)(object)v16;
            }
            else if (tt == typeof(Int32) || tt == typeof(UInt32))
            {
                Int32 v32 = Marshal.ReadInt32(_data, _current_offset);
                result = tt == typeof(UInt32) ? (S)(object)unchecked((UInt32)v32) : (S)(object)v32;
            }
            else if (tt == typeof(Int64) || tt == typeof(UInt64))
            {
                Int64 v64 = Marshal.ReadInt64(_data, _current_offset);
                result = tt == typeof(UInt64) ? (S)(object)unchecked((UInt64)v64) : (S)(object)v64;
            }
            else
            {
                result = (S)Marshal.PtrToStructure(_data.PtrAt(_current_offset), typeof(S));
            }
            _current_offset += struct_size;
            return result;
        }

        /// <summary>
        /// Moves the cursor to offset first, so later reads continue from there.
        /// </summary>
        public S ReadAt<S>(int offset) where S : struct
        {
            _current_offset = offset;
            return Read<S>();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public int Write<S>(S value) where S : struct
        {
            int struct_size = Marshal.SizeOf(value);
            ExpandToFit(struct_size);
            Type tt = typeof(S);
            if (tt == typeof(byte))
            {
                Marshal.WriteByte(_data, _current_offset, (byte)(object)value);
            }
            else if (tt == typeof(Char) || tt == typeof(Int16) || tt == typeof(UInt16))
            {
                Marshal.WriteInt16(_data, _current_offset, tt == typeof(Char) ? unchecked((Int16)(Char)(object)value) : tt == typeof(UInt16) ? unchecked((Int16)(UInt16)(object)value) : (Int16)(object)value);
            }
            else if (tt == typeof(Int32) || tt == typeof(UInt32))
            {
                Marshal.WriteInt32(_data, _current_offset, tt == typeof(UInt32) ? unchecked((Int32)(UInt32)(object)value) : (Int32)(object)value);
            }
            else if (tt == typeof(Int64) || tt == typeof(UInt64))
            {
                Marshal.WriteInt64(_data, _current_offset, tt == typeof(UInt64) ? unchecked((Int64)(UInt64)(object)value) : (Int64)(object)value);
            }
            else
            {
                Marshal.StructureToPtr(value, _data.PtrAt(_current_offset), true);
            }
            _current_offset += struct_size;
            return _current_offset;
        }

        public int WriteAt<S>(int offset, S data) where S: struct
        {
            _current_offset = offset;
            return Write(data);
        }

        /// <summary>
        /// Throws NullReferenceException when the cursor is 0 or below, treating it like a null
        /// pointer, and IndexOutOfRangeException when size bytes would run past the end of the
        /// block.
        /// </summary>
        void CheckFit(int size)
        {
            if (_current_offset <= 0)
            {
                throw new NullReferenceException();
            }

            if (size > BytesLeft)
            {
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Negative once the cursor has been set beyond the block's length.
        /// </summary>
        int BytesLeft
        {
            get
            {
                return _data.Length - _current_offset;
            }
        }

        /// <summary>
        /// Uses the same cursor check as CheckFit, but on overflow it asks for a block ending
        /// exactly at the cursor plus size instead of throwing.
        /// </summary>
        void ExpandToFit(int size)
        {
            if (_current_offset <= 0)
            {
                throw new NullReferenceException();
            }

            if (size > BytesLeft)
            {
                ExpandTo(_current_offset + size);
            }
        }

        /// <summary>
        /// Returns the encoded bytes followed by n_zero_bytes terminator bytes: for example, "ab"
        /// in UTF-16 with 2 gives 6 bytes. GetBytes fills only the front, which leaves the last
        /// n_zero_bytes as the terminator.
        /// </summary>
        byte[] ConvertString(Encoding e, string value, int n_zero_bytes)
        {
            if (value == null)
            {
                return new byte[0];
            }
            else
            {
                int nb = e.GetByteCount(value);
                nb += n_zero_bytes;
                var bytes = new byte[nb];
                e.GetBytes(value, 0, value.Length, bytes, 0);
                for (int i = 0; i < n_zero_bytes; i++)
                {
                    bytes[nb - 1 - i] = 0;
                }
                return bytes;
            }
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        int GetStringLengthInBytes(int bytes_per_char)
        {
            bool look_at_byte_stream = false;
            for (int i = _current_offset; i < _data.Length - (bytes_per_char - 1); i += bytes_per_char)
            {
                look_at_byte_stream = true;
                for (int k = 0; k < bytes_per_char; k++)
                {
                    if (Marshal.ReadByte(_data.PtrAt(i + k)) != 0)
                    {
                        look_at_byte_stream = false;
                        break;
                    }
                }
                if (look_at_byte_stream)
                {
                    return i - _current_offset;
                }
            }
            return BytesLeft & ~1;
        }

        public int TotalSize
        {
            get
            {
                return _data.Length;
            }
        }

        /// <summary>
        /// Header size in bytes, which is the offset where variable data begins. It reads through
        /// Header, so it also marks the managed header dirty.
        /// </summary>
        public int FirstAvailableOffset
        {

            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
            get
            {
                return Marshal.SizeOf(Header.t);
            }
        }


        public void ExpandTo(int minimum_length)
        {
            _data.Reallocate(minimum_length);
        }


        /// <summary>
        /// Rereads the header if native code may have written the block, then marks the managed
        /// copy dirty because the caller can modify the returned Box.
        /// </summary>
        public Box Header
        {
            get
            {
                if (_unmanaged_dirty)
                {
                    CopyFromUnmanaged();
                }
                _managed_dirty = true;
                return _header;
            }
        }


        /// <summary>
        /// Passing the structure to native code first flushes pending header changes. It then marks
        /// the unmanaged side dirty because the callee may write to the block, so the next Header
        /// access rereads it.
        /// </summary>
        public static implicit operator IntPtr(VariableLengthStructure<T> vls)
        {
            if (vls._managed_dirty)
            {
                vls.CopyToUnmanaged();
            }
            vls._unmanaged_dirty = true;
            return vls._data;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        void CopyFromUnmanaged()
        {
            _header.t = (T)Marshal.PtrToStructure(_data, typeof(T));
            _unmanaged_dirty = false;
            CopyVariableDataFromUnmanaged();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        void CopyToUnmanaged()
        {
            CopyVariableDataToUnmanaged();
            _data.Reallocate(Marshal.SizeOf(_header.t));
            Marshal.StructureToPtr(_header.t, _data, true);
            _managed_dirty = false;
        }

        /// <summary>
        /// For subclasses whose own fields feed the unmanaged image, so that the next IntPtr
        /// conversion runs CopyToUnmanaged and its hook again.
        /// </summary>
        protected void SetDirty()
        {
            _managed_dirty = true;
        }

        /// <summary>
        /// Lets subclasses pull fresh data from the block before reading their fields, without
        /// setting the managed dirty flag.
        /// </summary>
        protected void CheckDirty()
        {
            if (_unmanaged_dirty)
            {
                CopyFromUnmanaged();
            }
        }

        /// <summary>
        /// Subclasses override the two hooks to marshal their variable-length part; the base
        /// versions do nothing.
        /// </summary>
        protected virtual void CopyVariableDataToUnmanaged()
        {
        }
        protected virtual void CopyVariableDataFromUnmanaged()
        {
        }

        /// <summary>
        /// Byte cursor shared by every Read and Write. Zero or less means unset and makes all
        /// checked access throw.
        /// </summary>
        private int _current_offset;
        UnmanagedMemoryBlock _data;
        bool _unmanaged_dirty;
        bool _managed_dirty;
    }
}
