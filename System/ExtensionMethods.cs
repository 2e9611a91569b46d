using System;

namespace System
{
    public static class ExtensionMethods
    {
        #region DateTime null/empty checks

        /// <summary>
        /// Each entry is what a DateTime.From...(0) call or the default constructor produces, so
        /// IsNull matches any of them exactly. Some of them may be equal or differ only in Kind,
        /// and Contains uses DateTime equality, which compares ticks and ignores Kind.
        /// </summary>
        private static System.Collections.Generic.List<DateTime> _nullDateTimes = new System.Collections.Generic.List<DateTime>(new DateTime[] {
            DateTime.FromFileTime(0),
            DateTime.FromBinary(0),
            DateTime.FromFileTimeUtc(0),
            DateTime.FromOADate(0), //lastAccessTime
            new DateTime()
        });

        /// <summary> Determine if the DateTime instance is *similar* to any of the DateTime.From...() methods with an argument of 0. </summary>
        public static bool IsNull(this DateTime dateTime)
        {
            // Only an exact match counts. A date one tick away from any listed value is not null.
            return _nullDateTimes.Contains(dateTime);
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Testing evt for null here lets callers raise an event with no subscribers without
        /// checking it themselves first.
        /// </summary>
        public static void FireEvent(this EventHandler evt, object sender, EventArgs args)
        {
            if (evt != null)
                evt(sender, args);
        }

        public static void FireEvent<T>(this EventHandler<T> evt, object sender, T args) where T : EventArgs
        {
            if (evt != null)
                evt(sender, args);
        }

        #endregion

        #region Type

        // determine if the Type argument is nullable --
        //      part of C# faux-syntax but not supported by the compiler?

        public static bool IsNullable(this Type type)
        {
            // A null Type answers false. Every reference type answers true, and a value type
            // answers true only when it is a Nullable<> wrapper.
            if (type == null)
                return false;

            // classes are already nullable
            if (!type.IsValueType)
                return true;

            // if value type, see if it's a Nullable<>
            return Nullable.GetUnderlyingType(type) != null;
        }

        #endregion

        #region Value Inrange

        // determine if `this` is betwen min and max
        //      inclusive

        public static bool IsInRange<T>(this IComparable<T> value, T min, T max)
        {
            // Both bounds are inclusive. If min is greater than max, no value can pass both tests,
            // so the result is always false.
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }

        /// <summary>
        /// Min is applied before Max, so lower_limit wins when the limits are reversed. For
        /// example, 5.Constrain(10, 3) gives 10.
        /// </summary>
        public static byte Constrain(this byte value, byte lower_limit, byte upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static short Constrain(this short value, short lower_limit, short upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static ushort Constrain(this ushort value, ushort lower_limit, ushort upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static char Constrain(this char value, char lower_limit, char upper_limit)
        {
            // Math has no char overload, so the values are compared as ushort code units and the
            // result is cast back.
            return (char)Math.Max(
                (ushort)lower_limit, Math.Min((ushort)upper_limit, (ushort)value)
            );
        }

        public static int Constrain(this int value, int lower_limit, int upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static uint Constrain(this uint value, uint lower_limit, uint upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static long Constrain(this long value, long lower_limit, long upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static ulong Constrain(this ulong value, ulong lower_limit, ulong upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        /// <summary>
        /// A NaN value or limit passes through Math.Min and Math.Max as NaN, so the result can fall
        /// outside the range.
        /// </summary>
        public static float Constrain(this float value, float lower_limit, float upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        public static double Constrain(this double value, double lower_limit, double upper_limit)
            { return Math.Max(lower_limit, Math.Min(upper_limit, value)); }

        #endregion

        #region String Testing

        // return this string if it's not null,
        //      otherwise provide a default (the second string in all methods)

        public static string IfNull(this string str, string ifNull)                                { return str == null               ? ifNull : str; }
        /// <summary>
        /// An empty string counts as missing here, while IfNull above replaces only null.
        /// </summary>
        public static string IfNullOrEmpty(this string str, string ifNullOrEmpty)                   { return string.IsNullOrEmpty(str) ? ifNullOrEmpty : str; }
        public static bool IsNullOrEmpty(this string str)                                           { return string.IsNullOrEmpty(str); }

        public static string Limit(this string str, int maxLength)
        {
            if (string.IsNullOrEmpty(str))      return str;
            // A maxLength larger than the length returns the string unchanged. A negative
            // maxLength reaches Substring and throws.
            if (str.Length >= maxLength)        return str.Substring(0, maxLength);
            return str;
        }

        #endregion

        #region String Truncation

        /// <summary> Create a string up to but not including the delimiter.
        ///
        /// For example:
        ///     <code>
        ///         "a.b.c".TruncateAt('.')  ==>  "a"
        ///         "a.b.c".TruncateAt('x')  ==>  "a.b.c"
        ///     </code>
        ///
        /// </summary>
        /// <returns> Returns <field>str</field> if the delimiter was not found. </returns>
        public static string TruncateAt(this string str, char delimiter)
        {
            // A null str throws here. Unlike Limit, the truncation helpers have no null guard.
            var index = str.IndexOf(delimiter);
            return index >= 0
                ? str.Substring(0, index)
                : str;
        }

        public static string TruncateAt(this string str, char delimiter, int startIndex)
        {
            // The search begins at startIndex, but the result is always cut from position 0. For
            // example, "a.b.c".TruncateAt('.', 2) gives "a.b".
            var index = str.IndexOf(delimiter, startIndex);
            return index >= 0
                ? str.Substring(0, index)
                : str;
        }

        public static string TruncateAt(this string str, string delimiter)
        {
            // A string delimiter is searched with the current culture's comparison rules, not
            // ordinally. An empty delimiter matches at 0, so the result is "".
            var index = str.IndexOf(delimiter);
            return index >= 0
                ? str.Substring(0, index)
                : str;
        }

        public static string TruncateAt(this string str, string delimiter, int startIndex)
        {
            var index = str.IndexOf(delimiter, startIndex);
            return index >= 0
                ? str.Substring(0, index)
                : str;
        }

        /// <summary> Create two strings out of a string using
        /// the specified character to split them. The second
        /// string contains everything after the delimiter.
        ///
        /// For example:
        ///     <code>
        ///         string second_part;
        ///         "a.b.c".BisectAt('.', out second_part)  ==>  "a"  (and second_part gets "b.c")
        ///         "a/b/c".BisectAt('.', out second_part)  ==>  "a/b/c"  (and second_part gets null)
        ///     </code>
        ///
        /// </summary>
        public static string BisectAt(this string str, char delimiter, out string second_part)
        {
            return BisectAtIndex(str.IndexOf(delimiter), str, out second_part);
        }

        /// <summary> Create two strings out of a string using
        /// the last occurrence of a specified character to split
        /// them into two. The second string contains everything
        /// after the delimiter.
        ///
        /// For example:
        ///     <code>
        ///         string second_part;
        ///         "a.b.c".BisectAtLast('.', out second_part)  ==>  "a.b"  (and second_part gets "c")
        ///         "a/b/c".BisectAtLast('.', out second_part)  ==>  "a/b/c"  (and second_part gets null)
        ///     </code>
        ///
        /// </summary>
        public static string BisectAtLast(this string str, char delimiter, out string second_part)
        {
            return BisectAtIndex(str.LastIndexOf(delimiter), str, out second_part);
        }

        // helper method
        private static string BisectAtIndex(int index, string str, out string second_part)
        {
            // When the delimiter is missing, second_part is null rather than "". That lets callers
            // tell "no delimiter" apart from "delimiter at the end".
            if (index < 0)
            {
                second_part = null;
                return str;
            }

            // The delimiter itself goes into neither part. For example, "a.b" at index 1 gives "a"
            // and "b".
            second_part = str.Substring(index + 1);
            return     str.Substring(0, index);
        }

        /// <summary> Create a string staring after the delimiter.
        ///
        /// For example:
        ///     <code>
        ///         "a.b.c".StartAfter(".")  ==>  "b.c"
        ///         "a.b.c".StartAfter("x")  ==>  ""
        ///     </code>
        ///
        /// </summary>
        /// <returns> Returns an empty string if the delimiter was not found. </returns>
        public static string StartAfter(this string str, string delimiter)
        {
            // When the delimiter is missing, the result is "", not the whole string. This is the
            // opposite of what TruncateAt returns.
            var index = str.IndexOf(delimiter);
            return index >= 0
                ? str.Substring(index + delimiter.Length)
                : "";
        }

        #endregion

        // returns a string where each "word" is capitalized; words are determined
        //      by split characters from the given array

        public static string CapitalizeWords(this string str, char[] word_delimiters)
        {
            var sb  = new System.Text.StringBuilder(str);
            var pos = 0;

            // pos always points at the first character of a word. The loop stops when IndexOfAny
            // finds no more delimiters or pos runs past the end.
            while ((pos >= 0) && (pos < str.Length))
            {
                var new_pos = str.IndexOfAny(word_delimiters, pos);

                // new_pos equal to pos means the word is empty, as with two delimiters in a row.
                // The delimiter itself is then left as it is. Only the first letter is changed,
                // and the rest of the word keeps its case.
                if (new_pos != pos)
                    sb[pos] = sb[pos].ToString().ToUpperInvariant()[0];
                    
                if (new_pos < 0)
                    break;

                // A delimiter in the last position makes pos equal to Length, which ends the loop
                // without indexing past the end.
                pos = new_pos + 1;
            }

            return sb.ToString();
        }

        // keep replacing strings until the string doesn't get any
        //      shorter

        public static string ReplaceRecursive(this string str, string pattern, string value)
        {
            int prev;
            do
            {
                // Repeating the replacement catches matches formed by earlier replacements. For
                // example, "aaab" with "ab" replaced by "b" goes "aab", then "ab", then "b".
                prev = str.Length;
                // The loop ends as soon as a pass does not shorten the string. If value is as long
                // as pattern or longer, only one pass runs.
                str  = str.Replace(pattern, value);
            } while (str.Length < prev);

            return str;
        }

        // count instances of a character

        public static int Count(this string str, char c)
        {
            var cnt = 0;
            // Each search starts one past the last hit, so every occurrence is counted once.
            for (var i = str.IndexOf(c); i >= 0; i = str.IndexOf(c, i + 1))
                cnt++;
            return cnt;
        }

        #region Contains with StringComparison pulled from the next release of C#
        public static bool Contains(this string source, string value, StringComparison compareMode)
        {
            // A null or empty source is always false, even when value is empty.
            if (string.IsNullOrEmpty(source))
                return false;

            return source.IndexOf(value, compareMode) >= 0;
        }

        #endregion

        #region String unescaping

        /** Arduous task of unescaping strings from Json results */

        /** Convert an ASCII character to its hex value

            @param c The ASCII character (like 'a', 'A' or '1')

            @return The hex value (like 10, 10 or 1) or null if the character wasn't a (case-insensitive) hex digit
        */
        static int? CharToHex(char c)
        {
            // Only ASCII hex digits are accepted. Any other character gives null, which the caller
            // treats as -1.
            if (c >= '0' && c <= '9')
                return c - '0';

            if (c >= 'a' && c <= 'f')
                return 10 + (c - 'a');

            if (c >= 'A' && c <= 'F')
                return 10 + (c - 'A');

            return null;
        }

        public static string Unescape(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return source;

            // Unescaping never lengthens the text, so the source length is enough capacity for the
            // result.
            var sb = new System.Text.StringBuilder(source.Length);

            var escaped = false;
            var escape_state = 0;

            var anyHex = false;
            var escapeCode = default(char);

            foreach (var c in source)
            {
                if (escaped)
                {
                    // In escape state

                    if (escape_state > 0)
                    {
                        // In the middle of decoding a utf code

                        var num = CharToHex(c) ?? -1;

                        if (num >= 0)
                        {
                            // It's a known hex character

                            anyHex = true;

                            escapeCode <<= 4;
                            escapeCode |= (char)num;

                            escape_state --;

                            // After four digits the character is emitted and normal scanning
                            // resumes.
                            if (escape_state == 0)
                            {
                                sb.Append(escapeCode);
                                escaped = false;
                            }

                            // continue skips the pass-through code below, so hex digits are never
                            // appended as text.
                            continue;
                        }

                        // It's not a known hex value: emit what was decoded so far and handle this character normally

                        if (anyHex)
                            sb.Append(escapeCode);
                    }
                    else
                    {
                        // Determine what the character escape code is

                        var escape_char = c; // default escape

                        // See http://blogs.msdn.com/b/csharpfaq/archive/2004/03/12/what-are-escaped-characters-in-c.aspx

                        switch (c)
                        {
                            // Only b, f, n, r and t are mapped. Any other escaped character, such
                            // as \\ or \", is kept as the character itself without the backslash.
                            case 'b'  : escape_char = '\b'; break;
                            case 'f'  : escape_char = '\f'; break;
                            case 'n'  : escape_char = '\n'; break;
                            case 'r'  : escape_char = '\r'; break;
                            case 't'  : escape_char = '\t'; break;
                            // escape_state counts how many hex digits are still expected, and
                            // anyHex records whether any have been decoded so far.
                            case 'u'  : escapeCode = '\0'; anyHex = false; escape_state = 4; continue;
                        }

                        // Just append it

                        escaped = false;
                        sb.Append(escape_char);
                        continue;
                    }
                }

                // If hit an escape character, enter escape mode, otherwise pass through unmodified

                escaped = false;
                if (c == '\\')
                {
                    escaped = true;
                    escape_state = 0;
                    continue; // Do not append
                }

                sb.Append(c);
            }

            return sb.ToString();
        }

        #endregion

        // join the strings into one, separated by the delimiter

        public static string ToDelimitedList(this System.Collections.Generic.IList<string> strs, string delimiter)
        {
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < strs.Count; i++)
            {
                if (i > 0)
                    sb.Append(delimiter);
                sb.Append(strs[i]);
            }
            return sb.ToString();
        }
    }
}

namespace System.Text
{
    public static class ExtensionMethods
    {
        public static void AppendDelimited(this StringBuilder sb, string value, string delim)
        {
            // The delimiter goes before every value except the first. This relies on sb holding
            // only values added this way, so the builder should start empty.
            if (sb.Length > 0)
                sb.Append(delim);
            sb.Append(value);
        }
    }
}

namespace System.Collections.Generic
{
    /// <summary>
    /// This wraps a factory for enumerators, so each enumeration calls _fn again. The factory has
    /// to return a fresh enumerator every time.
    /// </summary>
    public class Enumerable<TItem> : Collections.Generic.IEnumerable<TItem>
    {
        private Fn<Collections.Generic.IEnumerator<TItem>> _fn;

        public Enumerable(Fn<Collections.Generic.IEnumerator<TItem>> get_enumerator)
            { _fn = get_enumerator; }

        #region IEnumerable<TItem> Members

        public IEnumerator<TItem> GetEnumerator()
            { return _fn(); }

        #endregion

        #region IEnumerable Members

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
            { return _fn(); }

        #endregion
    }

    /// <summary>
    /// This is a multimap: each key holds a list of values, and the list keeps duplicates in the
    /// order they were added.
    /// </summary>
    public class DictionaryList<K,V> : Dictionary<K,List<V>>
    {
        /// <summary>
        /// The new modifier hides Dictionary.Add, so a call made through a Dictionary reference
        /// still reaches the base method. The base method expects a List and throws on a duplicate
        /// key.
        /// </summary>
        public new void Add(K key, V value)
        {
            var list = default(List<V>);

            if (TryGetValue(key, out list))
                this[key].Add(value);

            else    this[key] = new List<V> { value };
        }

        public IEnumerable<V> GetValues(K key)
        {
            var list = default(List<V>);

            if (TryGetValue(key, out list))
                return list;

            // An unknown key gives an empty sequence rather than throwing, and nothing is added
            // for that key.
            return new V[] {  };
        }
    }

    /// <summary>
    /// The set is kept as the keys of a dictionary, so elements follow Dictionary rules. A null
    /// element throws, and adding an element that is already present does nothing.
    /// </summary>
    public class Set<T> : ICollection<T>
    {
        Dictionary<T,bool> _Set = new Dictionary<T,bool>();

        public Set()
        {
        }

        public Set(IEnumerable<T> initial_elements)
        {
            foreach (var k in initial_elements)
                Add(k);
        }

        public void Add(T element)
        {
            // Writing through the indexer, instead of calling Dictionary.Add, lets a repeated Add
            // go through silently.
            _Set[element] = true;
        }

        public void Clear()
        {
            _Set.Clear();
        }

        public bool Contains(T element)
        {
            return _Set.ContainsKey(element);
        }

        public bool ContainsAny(IEnumerable<T> items)
        {
            foreach (var it in items)
                if (Contains(it))
                    return true;

            return false;
        }

        public void CopyTo(T[] array, int start_index)
        {
            _Set.Keys.CopyTo(array, start_index);
        }

        public List<T> ToList()
            { return new List<T>(_Set.Keys); }

        public bool Remove(T element)
        {
            return _Set.Remove(element);
        }

        public int Count
        {
            get { return _Set.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Set.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Set.Keys.GetEnumerator();
        }
    }

    public class SetDictionary<K,V> : Dictionary<K,Set<V>>
    {
        /// <summary>
        /// The new modifier hides Dictionary.Add, the same way as in DictionaryList. Repeated
        /// values for one key are merged by the Set.
        /// </summary>
        public new void Add(K key, V value)
        {
            var set = default(Set<V>);

            if (TryGetValue(key, out set))
                this[key].Add(value);

            else    this[key] = new Set<V> { value };
        }

        public IEnumerable<V> GetValues(K key)
        {
            var set = default(Set<V>);

            if (TryGetValue(key, out set))
                return set;

            return new V[] {  };
        }
    }

    public static class ExtensionMethods
    {
        public static void Merge<K,V>(this Dictionary<K,V> dict1, Dictionary<K,V> dict2)
        {
            // Keys that exist in both dictionaries take dict2's value.
            foreach (var kv in dict2)
                dict1[kv.Key] = kv.Value;
        }

        /// <summary>  "A.Union(B, C, D, E)"

        /// <returns> Returns an enumeration object which goes through the first collection, then each of the additional ones. May contain duplicates. </returns>
        public static IEnumerable<T> Union<T>(this IEnumerable<T> first_segment, params IEnumerable<T>[] other_segments)
            { return new EnumerableUnion<T>(first_segment, other_segments); }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var i in enumerable)
                action(i);
        }

        public static void Iter<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var i in enumerable)
                action(i);
        }

        public static bool TrueForAll<T>(this IEnumerable<T> enumerable, Predicate<T> condition)
        {
            foreach (var i in enumerable)
                if (!condition(i))
                    return false;

            return true;
        }

        public static bool TrueForAny<T>(this IEnumerable<T> enumerable, Predicate<T> condition)
        {
            foreach (var i in enumerable)
                if (condition(i))
                    return true;

            return false;
        }

        public static int Count<T>(this IEnumerable<T> enumerable, Predicate<T> condition)
        {
            var cnt = 0;
            foreach (var i in enumerable)
                if (condition(i))
                    cnt ++;
            return cnt;
        }

        /// <summary>
        /// Elements whose key is null are skipped. If keep_fn is null, every element is kept.
        /// </summary>
        public static DictionaryList<T,U> ToDictionary<T,U>(this IEnumerable<U> elements, Converter<U,T> key_fn, Predicate<U> keep_fn = null)
        {
            var dict = new DictionaryList<T,U>();

            foreach (var v in elements)
                if ((keep_fn == null) || keep_fn(v))
                {
                    var k = key_fn(v);

                    if (k != null)
                        dict.Add(k, v);
                }

            return dict;
        }

        public static void AddRange<T>(this ICollection<T> dest, ICollection<T> source)
        {
            // A null dest or source makes this do nothing at all, and no exception is thrown.
            if ((dest == null) || (source == null))
                return;

            foreach (var x in source)
                dest.Add(x);
        }

        public static List<T> ToList<T>(this ICollection<T> other)
        {
            var list = new List<T>();
            list.AddRange(other);
            return list;
        }

        #region Hetereogenous Union Operator

        private class EnumerableUnion<T> : IEnumerable<T>
        {
            private IEnumerable<T> _FirstSegment;
            private IEnumerable<T>[] _Segments;

            public EnumerableUnion(IEnumerable<T> first_segment, params IEnumerable<T>[] segments)
            {
                _FirstSegment = first_segment;
                _Segments = segments ?? new IEnumerable<T>[0];
            }

            public IEnumerator<T> GetEnumerator()
            {
                // Null segments, including a null first segment, are skipped rather than throwing.
                // Segments are read lazily, each time the result is enumerated.
                if (_FirstSegment != null)
                    foreach (var i in _FirstSegment)
                        yield return i;

                foreach (var it in _Segments)
                    if (it != null)
                        foreach (var i in it)
                            yield return i;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        #endregion
    };

    public static class GenericTypes
    {
        public static KeyValuePair<K,V> CreatePair<K,V>(K k, V v)
            { return new KeyValuePair<K,V>(k, v); }

        /// <summary>   X -> Set(X) (i.e. build a set of X's)

        /// <returns>   A newly allocated set which contains exactly the argument given </returns>
        public static Set<T> ToSet<T>(this T elem)
            { return new Set<T> { elem }; }
	}
}

namespace System.Data
{
	public static class ExtensionMethods
	{
        // Create a data row with the specified data & add to a data table
        public static void Add(this DataTable dataTable, params object[] objects)
		{
			// A null table is ignored. Values fill the columns in order, and passing more values
			// than there are columns throws.
			if(dataTable == null)
				return;
			DataRow dataRow = dataTable.NewRow();
			int i = 0;
			foreach(object O in objects)
				dataRow[i++] = O;
			// The row is added only after every value is set, so a failed assignment leaves the
			// table unchanged.
			dataTable.Rows.Add(dataRow);
		}
	}
}
