/*
 * Hands out successive pieces of a string split by a delimiter, keeping a read position between
 * calls. It also allows peeking ahead and reading the unread rest.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class SdStringTokenizer
    {
        public SdStringTokenizer(string str)
        {
            this.str = str;
        }

        public string NextToken(string delimiter)
        {
            if (!HasMoreTokens)
            {
                return null;
            }

            int index = str.IndexOf(delimiter, pos);
            if (index >= pos)
            {
                int oldpos = pos;
                pos = index + 1;
                return str.Substring(oldpos, pos - oldpos - 1);
            }

            // With no delimiter left, the rest is returned and the position moves past the end.
            // Input "a,b," therefore gives "a", "b" and a final "".
            int __pos = pos;
            pos = this.str.Length + 1;
            return str.Substring(__pos);
        }


        /// <returns> true if there are more tokens or char left to consume </returns>

        public bool HasMoreTokens
        {
            get
            {
                return str != null && pos <= str.Length;
            }
        }

        public string PeekNext(int count)
        {
            if (!HasMoreTokens)
            {
                return "";
            }
            // Returns at most count characters without moving the position; at the very end it
            // returns "".
            return str.Substring(pos, Math.Min(count, str.Length - pos) );
        }


        /// <returns> the rest of the string from the current position </returns>
        public override string ToString()
        {
            if (!HasMoreTokens)
            {
                return null;
            }

            return str.Substring(pos);
        }

        private string str;
        private int pos = 0;
    }
}
