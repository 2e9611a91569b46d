/*
 * Small string helpers: splitting comma lists, finding delimited variable references such as
 * ${name}, and a reversible-ish line split. BreakIntoTwoLines splits a string at the whitespace or
 * hyphen nearest its middle. UndoBreakIntoTwoLines joins lines back with single spaces, so both
 * give the same text across platforms.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    public static class SdString
    {
        public static string[] ToArray(string strCommaList)
        {
            List<string> list = ToList(strCommaList);
            string[] sss = new string[list.Count];
            list.CopyTo(sss);
            return sss;
        }

        /// <summary>
        /// Entries are neither trimmed nor dropped: "a, b,,c" gives "a", " b", "" and "c". Null or
        /// empty input gives an empty list.
        /// </summary>
        public static List<string> ToList(string strCommaList)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(strCommaList))
            {
                string[] strs = strCommaList.Split(',');
                foreach (string s in strs)
                {
                    list.Add(s);
                }
            }
            return list;
        }

        #region var resolution
        
        public class StrVar
        {
            public string Var { get; set; }
            public string VarInStr { get; set; }
            public string Value { get; set; }

            /// <summary>
            /// The text passed in must include both delimiters; exactly their lengths are cut from
            /// the front and the back to get Var.
            /// </summary>
            public StrVar(string strVar, string delimStart, string delimEnd)
            {
                this.VarInStr = strVar;
                this.Var = strVar.Remove(0, delimStart.Length);
                this.Var = this.Var.Remove(this.Var.Length - delimEnd.Length);
            }
        }
        public static List<StrVar> StrVarList(string str, string delim)
        {
            return StrVarList(str, delim, delim);
        }

        // the return value contain the string constrains the delimiters.
        // such as ${....unresolved var....} 
        public static List<StrVar> StrVarList(string str, string delimStart, string delimEnd)
        {
            List<StrVar> list = new List<StrVar>();

            int index = 0;
            int start;
            // For "x ${A} y" with "${" and "}", VarInStr is "${A}" and Var is "A". An unclosed
            // start delimiter ends the scan, so nothing after it is found. A null str throws.
            while ((start = str.IndexOf(delimStart, index)) != -1)
            {
                index = str.IndexOf(delimEnd, start + delimStart.Length);
                if (index == -1)
                {
                    // end delimiter is not found -- then there is no closure for var resolution
                    break;
                }

                list.Add(new StrVar(str.Substring(start, index - start + delimEnd.Length), delimStart, delimEnd));
                // Scanning resumes after the end delimiter, so with equal delimiters "%A% %B%"
                // yields "%A%" and "%B%", not "% %".
                index += delimEnd.Length;
            }




            return list;
        }
        #endregion

        #region can be used for hash computation - used to massage the file contents for consistency - regardless of platform

        private static char[] whitespace_and_hyphen = new char[] { ' ', '\r', '\n', '\t', '\f', '-' };
        private static char[] return_characters = new char[] { '\r', '\n' };

        public static string BreakIntoTwoLines(string str)
        {
            if ( str == null)
                return null;

            // it's trim start and end
            str = str.Trim();
            int center = str.Length / 2;

            // do nothing if there already exist \n or \r in the string
            if (str.IndexOfAny(return_characters) > 0)
                return str;

            // Both searches include the centre character itself. For a string of length 15 the
            // centre is 7.
            int forward = str.IndexOfAny(whitespace_and_hyphen, center);
            int backward = str.LastIndexOfAny(whitespace_and_hyphen, center);
            if (forward < 0 && backward < 0)
                return str;
            if (forward < 0)
                return BreakIntoTwoLines(str, backward);
            if (backward < 0)
                return BreakIntoTwoLines(str, forward);
            // This compares distances from the middle. The break goes forward only when the
            // forward candidate is strictly nearer; on a tie the backward break point wins.
            if ((forward - center) < (center - backward))
                return BreakIntoTwoLines(str, forward);

            // For "hello big world", the centre 7 finds forward 9 and backward 5, which are
            // equally far. The break at 5 gives "hello" and "big world".
            return BreakIntoTwoLines(str, backward);
        }

        /// <summary>
        /// Each line break, whether CR, LF or a CR/LF pair in either order, becomes one space, and
        /// whitespace around it is trimmed. "hello\r\nbig world" returns to "hello big world", but
        /// a break made after a hyphen comes back as "well- known".
        /// </summary>
        public static string UndoBreakIntoTwoLines(string str)
        {
            if (str == null)
                return null;

            string str2 = str.Trim();
            int center = str2.IndexOfAny(return_characters);

            // no \r\n, \r or \n to process
            if (center < 0)
                return str2;

            int skip;
            string prefix;
            int next_center;

            do
            {
                // A second return character right after the first is taken as part of the same
                // break.
                skip = 1;
                if ((str2.Length > center + skip))
                {
                    char ch = str2[center + skip];
                    if (ch == '\r' || ch == '\n')
                        skip = 2;
                }

                prefix = str2.Substring(0, center).Trim();
                if (str2.Length > center + skip)
                {
                    string suffix = str2.Substring(center + skip).Trim();
                    str2 = prefix + " " + suffix;
                }
                else
                {
                    str2 = prefix;
                }

                next_center = str2.IndexOfAny(return_characters);
                center = next_center;

            } while (next_center >= 0);

            return str2;
        }

        private static string BreakIntoTwoLines(string str, int at)
        {
            try
            {
                // The break character stays at the end of the first line, so "well-known" splits
                // into "well-" and "known". A space break is trimmed away.
                string prefix = str.Substring(0, at + 1).Trim();
                string suffix = str.Substring(at + 1).Trim();

                // the code is sanitized now..might as well avoid creating empty lines
                if (prefix == "" || suffix == "")
                    return str;

                return prefix + Environment.NewLine + suffix;
            }
            catch
            {
            }

            return str;
        }
        #endregion 
    }
}
