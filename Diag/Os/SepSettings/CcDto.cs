/*
 * Describes the native library's result layouts and decodes them. GetCcValue returns a CcValue
 * block whose Ptr leads to a CcPtr, which is a type tag plus a pointer to one of the CcST structs.
 * The As methods copy that struct into a managed CcString, CcDword, CcULong, CcFileTime or
 * CcBinary. Listings come back as a count plus a pointer to an array of name pointers. The field
 * order in each struct is the native layout, so reordering fields breaks every read.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcDto
    {
        /// <summary>
        /// Passed to native code as a 32-bit integer, so the member order sets the numbers: None is
        /// 0, String 1, Dword 2, Binary 3 and ULong 4.
        /// </summary>
        public enum CcValueType
        {
            None,
            String,
            Dword,
            Binary,
            ULong
        }

        internal struct CcPtr
        {
            [MarshalAs(UnmanagedType.I4)]
            internal CcValueType ValueType;

            internal IntPtr ValuePtr;

            internal CcString AsString()
            {
                // Each As method returns null when the tag differs from its type, so asking for
                // the wrong type gives null rather than an exception.
                if (ValueType != CcValueType.String)
                {
                    return null;
                }

                CcSTString stValue = (CcSTString)Marshal.PtrToStructure(ValuePtr, typeof(CcSTString));
                return new CcString(stValue.Name, stValue.Value);
            }

            internal CcDword AsDword()
            {
                if (ValueType != CcValueType.Dword)
                {
                    return null;
                }

                CcSTDword stValue = (CcSTDword)Marshal.PtrToStructure(ValuePtr, typeof(CcSTDword));
                return new CcDword(stValue.Name, stValue.Value);
            }

            internal CcULong AsULong()
            {
                if (ValueType != CcValueType.ULong)
                {
                    return null;
                }

                CcSTULong stValue = (CcSTULong)Marshal.PtrToStructure(ValuePtr, typeof(CcSTULong));
                return new CcULong(stValue.Name, stValue.Value);
            }

            /// <summary>
            /// Reads the same layout as AsULong but wraps the result as CcFileTime, so the 64-bit
            /// value is treated as a file time. Convert never picks this method.
            /// </summary>
            internal CcFileTime AsEPochDate()
            {
                if (ValueType != CcValueType.ULong)
                {
                    return null;
                }

                CcSTULong stValue = (CcSTULong)Marshal.PtrToStructure(ValuePtr, typeof(CcSTULong));
                return new CcFileTime(stValue.Name, stValue.Value);
            }

            internal CcBinary AsBinary()
            {
                if (ValueType != CcValueType.Binary)
                {
                    return null;
                }

                CcSTBinary stValue = (CcSTBinary)Marshal.PtrToStructure(ValuePtr, typeof(CcSTBinary));
                // Copies Size bytes out of the native buffer, so the array stays valid after the
                // native result is freed. A size of 0 gives an empty array.
                byte[] bytes = new byte[stValue.Size];
                Marshal.Copy(stValue.Value, bytes, 0, stValue.Size);
                return new CcBinary(stValue.Name, bytes);
            }

            internal SepSettings.CcValue Convert()
            {
                switch (ValueType)
                {
                    case CcValueType.String:
                        return AsString();
                    case CcValueType.Dword:
                        return AsDword();
                    case CcValueType.ULong:
                        return AsULong();
                    case CcValueType.Binary:
                        return AsBinary();
                    default:
                        // None and any unknown tag throw.
                        throw new ArgumentException("Unknown Type: " + ValueType);
                }
            }
        }

        internal struct CcSTBinary
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Name;

            [MarshalAs(UnmanagedType.I4)]
            internal int Size;

            internal IntPtr Value;
        }

        internal struct CcSTDword
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Name;

            [MarshalAs(UnmanagedType.I4)]
            internal int Value;
        }

        internal struct CcSettings
        {
            /// <summary>
            /// I1 makes the flag a single byte on the native side.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            internal bool IsOk;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string ErrorMsg;

            [MarshalAs(UnmanagedType.I4)]
            internal int Count;

            internal IntPtr Names;
        }

        internal struct CcSTString
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Name;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Value;
        }

        internal struct CcSTULong
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Name;

            [MarshalAs(UnmanagedType.U8)]
            internal ulong Value;
        }

        internal struct CcValue
        {
            [MarshalAs(UnmanagedType.I1)]
            internal bool IsOk;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string ErrorMsg;

            /// <summary>
            /// Points to a CcPtr.
            /// </summary>
            internal IntPtr Ptr;
        }

        internal struct CcValues
        {
            [MarshalAs(UnmanagedType.I1)]
            internal bool IsOk;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string ErrorMsg;

            [MarshalAs(UnmanagedType.I4)]
            internal int Count;

            /// <summary>
            /// Points to an array of Count pointers.
            /// </summary>
            internal IntPtr Ptrs;
        }
    }
}
