using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Alvovio.Diag.Framework
{
    public static class SdConvert
    {
        //
        //  Format some value with the specified scale.  Return the
        //  concatenation of the integral value, a dot, the fractional
        //  value and the label, using scale-based minimum width.
        //
        //  value:  value to format by scale
        //  orders: the scale as a number of decimal orders (can be negative)
        //  label:  label to append after the fractional value
        //
        //  Note: Scale-based formatting might lead to puzzling results, e.g.,
        //  for a value of 1024 with orders=0, the result would be 1024.00.
        //  For a value of 1025, the result would be 1025.00 as well.  Both
        //  values are technically equal, but formatted differently.  So be
        //  careful with the order!
        //
        //  Note: Behior for negative 'orders' is undefined.
        //
        private static string FormatScale(long value, int orders, string label)
        {
            orders *= 10;
            if (orders > 60)
            {
                return  "0.00 " + label;
            }

            long fraction = (value * 100 >> orders) % 100;

            return  (value >> orders).ToString("###,###") +
                    "." + fraction.ToString("00") +
                    " " + label;
        }

        //
        //  Format some value with a divisor.  Return the concatenation of
        //  the integral value, a dot, the fractional value and the label.
        //  Only show the first two digits of the fractional value.
        //
        //  value:   value to format
        //  divisor: value to divide by
        //  label:   label to append after the fractional value
        //
        private static string FormatDecimalScale(long value, int divisor, string label)
        {
            long fraction = (value * 100 / divisor) % 100;

            return (value / divisor).ToString("###,###") +
                   "." + fraction.ToString("00") +
                   (string.IsNullOrEmpty(label) ? "" : " " + label);
        }

        /// <summary>
        /// Format a size (in bytes) with a space-delimited "standard" size
        /// suffix. Prints strictly one decimal place of precision. These
        /// should eventually be deprecated in favor of the SdMath versions.
        /// </summary>
        /// <param name="size">The size, in bytes.</param>
        /// <returns>The size formatted as a string.</returns>
        public static string FormatSize(long size)
        {
            if (size == 0)
            {
                return "0";
            }

            if (size == -size)
            {
                return FormatSize(size + 1);
            }

            if (size < 0)
            {
                return "-" + FormatSize(-size);
            }

            if (size < 0x400)               // < 1 KiB is 1,000 B
            {
                return size.ToString("###,### B");
            }

            if (size < 0x100000)            // < 1 MiB is 2^N KB
            {
                return FormatScale(size, 1, "KB");
            }

            if (size < 0x40000000)          // < 1 GiB is 2^2N MB
            {
                return FormatScale(size, 2, "MB");
            }

            if (size < 0x10000000000)       // < 1 TiB is 2^3N GB
            {
                return FormatScale(size, 3, "GB");
            }

            return FormatScale(size, 4, "TB"); // > 1 TiB is 2^4N TiB
        }

        /// <summary>
        /// Format a frequency (in megahertz) with a space-delimited
        /// "standard" frequency suffix.  These should eventually be
        /// deprecated in favor of the SdMath versions.
        /// </summary>
        /// <param name="mhz">The frequency in megahertz.</param>
        /// <returns>The frequency formatted as a string.</returns>
        public static string FormatFreq(int mhz)
        {
            if (mhz == 0)
            {
                return "0 MHz";
            }

            if (mhz < 1000)
            {
                return mhz.ToString("###,### MHz");
            }

            return FormatDecimalScale(mhz, 1000, "GHz");
        }

        public static string FormatPercentage(long count, long total, int decimal_places, bool add_sign = true)
        {
            if (total == 0)
            {
                count = 0;
                total = 1;
            }
            count = count.Constrain(0, total);
            return FormatPercentageHelper(((decimal)count / (decimal)total) * 100, decimal_places, add_sign);
        }

        public static string FormatPercentage(double value, int decimal_places, bool add_sign = true)
        {
            value = value.Constrain(0, 1);
            return FormatPercentageHelper((decimal)value * 100, decimal_places, add_sign);
        }

        private static string FormatPercentageHelper(decimal pct, int decimal_places, bool add_sign)
        {
            if (pct > 0)
            {
                decimal rounded;
                do
                {
                    rounded = Math.Round(pct, decimal_places);
                    decimal_places++;
                } while (decimal_places <= 10 && rounded == 0);

                pct = rounded;
            }

            return pct.ToString() + (add_sign ? "%" : "");
        }

        /// <summary>
        /// Convert a Win32 representation of a Filetime into a DateTime
        /// </summary>
        /// <param name="filetime">The Win32 filetime</param>
        /// <returns>DateTime with the filetime as local time</returns>
        public static DateTime ToDateTime(FILETIME filetime)
        {
            return DateTime.FromFileTime(((long)filetime.dwHighDateTime) << 32 | (uint)filetime.dwLowDateTime);
        }

        public static T ChangeType<T>(object value, T defaultValue)
        {
            try
            {
                object result = Convert(typeof(T), value);
                if (result == null)
                {
                    return defaultValue;
                }
                return (T)result;
            }
            catch (InvalidCastException)
            {
                return defaultValue;
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public static T ChangeType<T>(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return default(T);
            }

            return (T)Convert(typeof(T), value);
        }

        public static object ChangeType(Type t, object value)
        {
            return Convert(t, value);
        }

        private static object Convert(Type type, object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            Type sourceType = value.GetType();
            if (type.IsEnum)
            {
                TypeConverter tc = TypeDescriptor.GetConverter(type);
                if (tc != null && tc.CanConvertFrom(sourceType))
                {
                    return tc.ConvertFrom(value);
                }
                else if (!sourceType.Equals(typeof(string)))
                {
                    type = typeof(int);
                }
                else
                {
                    int test = 0;
                    if (int.TryParse(value.ToString(), out test) == true)
                    {
                        return test;
                    }

                    return GetEnumItem(type, value.ToString());
                }
            }

            if (type.Equals(sourceType))
            {
                return value;
            }

            try
            {
                return TypeDescriptor.GetConverter(type).ConvertFrom(value);
            }
            catch (Exception ex)
            {
                return ConvertExceptionHandler(type, value, ex);
            }
        }

        private static object ConvertExceptionHandler(Type t, object value, Exception ex)
        {
            if (t.Equals(typeof(Int32)) && value.ToString().Length == 0)
            {
                return 0;
            }
            else if (value.ToString().ToLower().Equals("true"))
            {
                return Convert(t, "1");
            }
            else if (value.ToString().ToLower().Equals("false"))
            {
                return Convert(t, "0");
            }
            else if (t.Equals(typeof(string)))
            {
                return value.ToString();
            }
            throw new InvalidCastException("Unable to convert '" + value.ToString() + "' to " + t.ToString());
        }

        public static string FromList(List<string> list, string delim, int startIndex)
        {
            if (startIndex == 0 || (list.Count < startIndex))
            {
                return FromList(list, delim);
            }

            List<string> newList = new List<string>();

            int i = 0;
            foreach (string item in list)
            {
                if (i++ >= startIndex)
                {
                    newList.Add(item);
                }
            }

            return FromList(newList, delim);
        }

        public static string FromList(List<string> list, string delim)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in list)
            {
                if (stringBuilder.Length > 0 && !string.IsNullOrEmpty(delim))
                {
                    stringBuilder.Append(delim);
                }

                stringBuilder.Append(item);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// This is to just make the code easier to read
        /// </summary>
        /// <param name="list"></param>
        /// <param name="delim"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static string FromList(string[] list, string delim, int startIndex)
        {
            if (startIndex == 0 || (list.Length < startIndex))
            {
                return FromList(list, delim);
            }

            List<string> newList = new List<string>();

            int i = 0;
            foreach (string item in list)
            {
                if (i++ >= startIndex)
                {
                    newList.Add(item);
                }
            }

            return FromList(newList, delim);
        }

        /// <summary>
        /// This is to just make the code easier to read
        /// </summary>
        /// <param name="list"></param>
        /// <param name="delim"></param>
        /// <returns></returns>
        public static string FromList(string[] list, string delim)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in list)
            {
                if (stringBuilder.Length > 0 && !string.IsNullOrEmpty(delim))
                {
                    stringBuilder.Append(delim);
                }

                stringBuilder.Append(item);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Finds enum item. This fnx is just for clarity
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T GetEnumItem<T>(this string name)
        {
            return (T)GetEnumItem(typeof(T), name);
        }

        public static object GetEnumItem(Type type, string name)
        {
            try
            {
                foreach (string enumItem in Enum.GetNames(type))
                {
                    if (enumItem.Equals(name))
                    {
                        return Enum.Parse(type, enumItem);
                    }
                }
            }
            catch (Exception)
            {
                // Value NOT in list
            }

            throw new ArgumentException("Enum item not found. Type: " + type.ToString() + " Name: " + name);
        }

        public static byte[] HexToBytes(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return null;
            }
            else if (hex.StartsWith("0x"))
            {
                hex = hex.Substring(2);
            }
            else if (hex.EndsWith("h"))
            {
                hex = hex.Substring(0, hex.Length - 1);
            }

            if (hex == "")
            {
                throw new ArgumentException("Invalid hex string: Contains no digits.");
            }
            if (hex.Length == 1)
            {
                hex = "0" + hex;
            }

            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("Invalid hex string: Contains an odd number of digits.");
            }

            byte[] byteValues = new byte[hex.Length / 2];

#pragma warning disable 0219
            for (int i = 0; i < byteValues.Length; i++)
            {
                byteValues[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
#pragma warning restore 0219

            return byteValues;
        }

        /// <summary>
        /// This converts from Hex to Int32. 
        /// Note: At most the first 8 hex digits are read; the number of digits read is returned.
        /// With 8 digits the int is turned into negative 2's compliment if the sign bit is set
        /// </summary>
        /// <param name="hex"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int TryHexToInt(string hex, out int value)
        {
            value = 0;

            if (string.IsNullOrEmpty(hex))
            {
                return 0;
            }

            int i = 0;
            for (; i < 8 && i < hex.Length; i++)
            {
                char ch = hex[i];

                if (!((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F') || (ch >= 'a' && ch <= 'f')))
                {
                    break;
                }
            }

            if (i > 0)
            {
                value = (int)uint.Parse(hex.Substring(0, i), NumberStyles.HexNumber);
            }

            return i;
        }

        public static string DateTimeToFileSuffix()
        {
            DateTime dt = DateTime.Now;

            string year = dt.Year.ToString();
            string month = MakeTwoDigit(dt.Month.ToString());
            string day = MakeTwoDigit(dt.Day.ToString());
            string hour = MakeTwoDigit(dt.Hour.ToString());
            string minute = MakeTwoDigit(dt.Minute.ToString());
            string second = MakeTwoDigit(dt.Second.ToString());

            string file = string.Format("{0}_{1}_{2}__{3}_{4}_{5}", year, month, day, hour, minute, second);
            return file;
        }

        private static string MakeTwoDigit(string digits)
        {
            string value = digits;

            if (value.Length == 1)
            {
                value = string.Format("0{0}", digits);
            }

            return value;
        }

        /// <summary>
        /// This function fits a special case requirement from CDD
        /// If you receive 0(.X) for network bandwidth or disk bandwidth 
        /// (basically any case in which there is a percentage conversion from an integer to the range 0-100%), 
        /// then you should simply report'<' 1%'.Rounding to zero is incorrect, as 1% of 0(.999) is'0(.999)'.
        /// </summary>
        /// <param name="proportion"></param>
        /// <returns></returns>
        public static string ZeroPercentageAsLessThanOne(double proportion)
        {
            double value = Math.Truncate(proportion * 100);
            if (0 == value)
            {
                return "< 1";
            }
            else
            {
                return value.ToString();
            }
        }

        public static byte[] FromBase64String(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            str = str.Replace('-', '+').Replace('_', '/');

            while (str.Length % 4 > 0)
            {
                str = str + "=";
            }

            return System.Convert.FromBase64String(str);
        }
    }
}
