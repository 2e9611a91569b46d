/*
 * SdVersion holds a version string plus a kind. Every declared kind is parsed as dot-separated
 * integers. The string is stored unchecked, and parse errors surface only when comparing or
 * splitting. Two comparisons exist: CompareTo(SdVersion) returns a signed int for the operators,
 * and CompareTo(string) returns a Result that describes this version against the argument. Static
 * helpers turn Result values into booleans and trim a version to leading pieces.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Alvovio.Diag.Framework
{
    [TESTED]
    public class SdVersion
    {
        /// <summary>
        /// The kind of version. The kinds after Dotted are the ones callers name; each is written
        /// as dotted numbers, so each is parsed and compared as Dotted.
        /// </summary>
        public enum Type { Dotted, Normal, Application, Full, IIS, LooseVersioning, Product, Sd, Std, ProdVer2 }
        /// <summary>
        /// Less and Greater are aliases with the same values as LessThan and GreaterThan.
        /// </summary>
        public enum Result { Error, NotInstalled, LessThan, Equal, GreaterThan, Less = LessThan, Greater = GreaterThan }

        private Type _Type;
        private String _VersionStr;

		public bool VersionIsNullOrEmpty { get { return string.IsNullOrEmpty(_VersionStr); } }

        /// <summary>
        /// A null SdVersion and one holding a null or empty string are treated alike.
        /// </summary>
        public static bool IsNullOrEmpty(SdVersion version) { return (version == null || version.VersionIsNullOrEmpty); }

        /// <summary>
        /// The string is not checked here, so bad text fails only later, when compared or split.
        /// </summary>
        public SdVersion(Type type, string version) { _Type = type; _VersionStr = version; }

        /// <summary>
        /// The kind a version is parsed as: the kinds callers name are dotted numbers.
        /// </summary>
        private static Type ParsedAs(Type type)
        {
            switch (type)
            {
                case Type.Normal: case Type.Application: case Type.Full: case Type.IIS: case Type.LooseVersioning:
                case Type.Product: case Type.Sd: case Type.Std: case Type.ProdVer2:
                    return Type.Dotted;
                default:
                    return type;
            }
        }

        /// <summary>
        /// All four operators go through CompareTo, so an empty version on either side throws
        /// ArgumentNullException.
        /// </summary>
        public static bool operator <(SdVersion v1, SdVersion v2) { return v1.CompareTo(v2) < 0; }
        public static bool operator <=(SdVersion v1, SdVersion v2) { return v1.CompareTo(v2) <= 0; }
        public static bool operator >(SdVersion v1, SdVersion v2) { return v1.CompareTo(v2) > 0; }
        public static bool operator >=(SdVersion v1, SdVersion v2) { return v1.CompareTo(v2) >= 0; }

        [TESTED]
		public int CompareTo(SdVersion that)
        {
            // Pads the shorter list with zeros, so 1.2 equals 1.2.0. Pieces compare as numbers:
            // 1.10 against 1.9 compares 10 with 9 and returns 1.
            if (VersionIsNullOrEmpty || IsNullOrEmpty(that)) throw new ArgumentNullException();
            if (ParsedAs(_Type) == Type.Dotted && ParsedAs(that._Type) == Type.Dotted)
            {
                var v1 = SplitDottedDecimal(_VersionStr);
                var v2 = SplitDottedDecimal(that._VersionStr);
                while (v1.Count < v2.Count) v1.Add(0);
                while (v1.Count > v2.Count) v2.Add(0);
                for (var ix = 0; ix < v1.Count; ix++)
                {
                    var i1= SdConvert.ChangeType(v1[ix], 0);
                    var i2 = SdConvert.ChangeType(v2[ix], 0);
                    if (i1 != i2) return (i1 < i2) ? -1 : 1;
                }
                return 0;
            }
            // Reached only by a kind value outside the declared enum members, since ParsedAs maps
            // all of them to Dotted.
            throw new NotImplementedException();
        }

        public List<int> SplitDottedDecimal()
        {
            if (ParsedAs(_Type) != Type.Dotted) throw new ArgumentException("SdVersion Type is not Dotted, type is: " + _Type);
            return SplitDottedDecimal(_VersionStr);
        }

        private List<int> SplitDottedDecimal(string s)
        {
            var list = new List<int>();
            // Each text piece between dots becomes one entry, so "1.2.3" yields three entries.
            foreach (var it in s.Split('.')) list.Add(SdConvert.ChangeType(it, 0));
            return list;
        }

        [TESTED]
        public Result CompareTo(string version)
        {
            switch (ParsedAs(_Type))
            {
                case Type.Dotted:
                    return CompareToDottedStr(version);
                default:
                    return Result.Error;
            }
        }

        private Result CompareToDottedStr(string version)
        {
            // Only the argument's pieces are walked. A missing stored piece counts as 0, so "1.2"
            // against "1.2.1" gives LessThan, while extra stored pieces are ignored, so "1.2.5"
            // against "1.2" gives Equal. A non-numeric piece throws FormatException.
            int ixThis = 0;
            // The empty stored version is checked first, so empty against empty gives
            // NotInstalled, not Error.
            if (VersionIsNullOrEmpty) return Result.NotInstalled;
            if (string.IsNullOrEmpty(version)) return Result.Error;
            var thisSplits = _VersionStr.Split('.');
            var thatSplits = version.Split('.');
            int thisVer;
            foreach (var thatStr in thatSplits)
            {
                if (ixThis < thisSplits.Length)
                {
                    thisVer = Convert.ToInt32(thisSplits[ixThis++]);
                }
                else
                {
                    thisVer = 0;
                }
                int result = Convert.ToInt32(thatStr).CompareTo(thisVer);
                if (0 != result)
                {
                    return (result > 0) ? Result.LessThan : Result.GreaterThan;
                }
            }
            return Result.Equal;
        }

        /// <summary>
        /// Counts leading pieces that are equal as text: "1.2.3" against "1.2.4" gives 2. "1.02"
        /// against "1.2" gives 1, because "02" and "2" differ as strings.
        /// </summary>
        public int GetMatchLength(string version)
        {
            if (VersionIsNullOrEmpty || string.IsNullOrEmpty(version)) return 0;
            var thisSplits = _VersionStr.Split('.');
            var thatSplits = version.Split('.');
            var count = Math.Min(thisSplits.Length, thatSplits.Length);
            for (var ix = 0; ix < count; ix++) if (!thisSplits[ix].Equals(thatSplits[ix])) return ix;
            return count;
        }

        /// <summary>
        /// Get version value in dotted string format
        /// </summary>
        /// <param name="numDotsReturned"> this function returns the dotted version string, the number of dots to return.</param>
        /// <returns>version value delimitered with a "."</returns>
        [TESTED]
        public string GetDotted(int numDotsReturned)
        {
            var sb = new StringBuilder();
            var splitAry = _VersionStr.Split('.');
            var i = 0;
            while (i <= numDotsReturned && i < splitAry.Length)
            {
                sb.AppendDelimited(splitAry[i++], ".");
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Error and NotInstalled give false from both this helper and the next.
        /// </summary>
        [TESTED]
        public static bool IsResultLessThanOrEqual(Result result)
        { 
            return ((result == Result.Equal) || (result == Result.LessThan));
        }

        [TESTED]
        public static bool IsResultGreaterThanOrEqual(Result result)
        {
            return ((result == Result.Equal) || (result == Result.GreaterThan));
        }

        [Obsolete("use class StVersion.TrimVersion(string, int)")]
        [TESTED]
        public static string TrimVersion(string VersionIn) { return TrimVersion(VersionIn, 1); }

        [TESTED]
        public static string TrimVersion(string VersionIn, int numDotsReturned)
        {
            // The text is treated as Dotted whatever it holds, so any input is split on dots.
            var version = new SdVersion(SdVersion.Type.Dotted, VersionIn);
            return version.GetDotted(numDotsReturned);
        }

        public override string ToString()
        {
            // Every declared kind maps to Dotted, so the stored string comes back as given,
            // possibly null.
            switch (ParsedAs(_Type))
            {
                case Type.Dotted:
                    return _VersionStr;
                default:
                    return base.ToString();
            }
        }
    }
}
