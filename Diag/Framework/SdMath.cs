/*
 * Integer rounding helpers for byte sizes, and an order-dependent hash combiner for building a
 * hash code from several fields.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public static class SdMath
    {
        public const ulong OneMiB = 0x100000;
        public const ulong OneGiB = 0x40000000;
        public const ulong OneTiB = 0x10000000000;

        public static Int64 RoundDiv(Int64 n, Int64 divisor)
        {
            // Adding half the divisor rounds halves up, e.g. 5 and 2 give 3; for negative n the
            // division truncates toward zero.
            return (n + divisor / 2) / divisor;
        }

        public static UInt64 RoundDiv(UInt64 n, UInt64 divisor)
        {
            return (n + divisor / 2) / divisor;
        }

        public static Int64 RoundToGiB(Int64 bytes)
        {
            return RoundDiv(bytes, 0x40000000);
        }

        public static UInt64 RoundToGiB(UInt64 bytes)
        {
            return RoundDiv(bytes, OneGiB);
        }

        public static double RoundToTenthGiB(Int64 value)
        {
            // 5 * value / 2^29 equals ten times the value in GiB, so rounding and then dividing by
            // 10 gives tenths; e.g. 1.5 GiB gives 15, then 1.5.
            return RoundDiv(5 * value, 0x20000000) / 10.0;
        }

        public static double RoundToTenthGiB(UInt64 value)
        {
            return RoundDiv(5 * value, 0x20000000) / 10.0;
        }

        private const int MultiplierPrime = 16777619;

        public static Int32 MakeHashCode(params object[] object_fields)
        {
            int hash = unchecked((int)2166136261);
#pragma warning disable 0219
            for (int i = 0; i < object_fields.Length; ++i)
            {
                // Multiply, then XOR each field's hash, with a null field counting as 0; swapping
                // two fields changes the result.
                hash = unchecked((hash * MultiplierPrime) ^ (object_fields[i] == null ? 0 : object_fields[i].GetHashCode()));
            }
#pragma warning restore 0219

            return hash;
        }
    }
}
