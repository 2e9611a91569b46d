/* 
  CSVReader.cs

  Comma-Separated Value (.csv) Files
  -------------------------------------------

  Comma-Separated Value (.csv) files are used for the
  exchange of database information between machines of
  different architectures. The general format of a .csv
  file is ASCII character data with fieldnames and records
  delimited by commas. RFC 4180 describes the .csv file format.
  A brief summary of the file format specification is as
  follows (Section 2, RFC 4180):

 * Each record is located on a separate line, delimited by a
   line break (CRLF). For example:

        aaa,bbb,ccc CRLF
        zzz,yyy,xxx CRLF

 * The last record in the file may or may not have an ending
   line break. For example:

        aaa,bbb,ccc CRLF
        zzz,yyy,xxx

 * There maybe an optional header line appearing as the first
   line of the file with the same format as normal record lines.
   This header will contain names corresponding to the fields
   in the file and should contain the same number of fields as
    the records in the rest of the file. For example:

	field_name,field_name,field_name CRLF
        aaa,bbb,ccc CRLF
        zzz,yyy,xxx CRLF

 * Within the header and each record, there maybe one
   more fields, separated by commas. Each line should
   contain the same number of fields throughout the file.
   For example:

        aaa,bbb,ccc CRLF
        zzz,yyy,xxx CRLF

 * Each field may or may not be enclosed in double quotes
   (however some programs, such as Microsoft Excel, do not
   use double quotes at all). If fields are not enclosed
   with double quotes, then double quotes may not appear
   inside the fields. For example:

        "aaa","bbb","ccc" CRLF
        zzz,yyy,xxx

 * Fields containing line breaks (CRLF), double quotes, and
   commas should be enclosed in double-quotes. For example:

        "aaa","b CRLF
        bb","ccc" CRLF
        zzz,yyy,xxx

 * If double-quotes are used to enclose fields, then a double-quote
   appearing inside a field must be escaped by preceding it with
   another double quote. For example:

        "aaa","b""bb","ccc"

 
  Additional Notes:
  --------------------------

 * Blank Fields: empty fields are translated to empty strings.

*/

using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

namespace Alvovio.Diag.Framework
{
    public class CSVException : System.Exception
    {
        public CSVException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Reads from exactly one source, a stream or a string, depending on the constructor used.
    /// </summary>
    public class CSVReader
    {
        StreamReader sourcefile = null;
        string sourcestring = null;
        int sourcestringpos = 0;

		/// <summary>
		/// The quote character drives both ParseRow and the quote counting that joins lines. The
		/// field separator is always a comma.
		/// </summary>
		char _QuoteCharacter = '"';

		/// <summary>
		/// Get or set the quote character to use when parsing CSV documents (default is double quote).
		/// <para>NOTE: Some programs, such as Microsoft Excel, do not use a quote character at all.</para>
		/// </summary>
		public char QuoteCharacter
        {
			get { return _QuoteCharacter; }
			set { _QuoteCharacter = value; }
        }

		private bool sof = true; //start of file

        /// <summary>
        /// Normal CSV reader constructor, reads CSV file from a stream.
        /// </summary>
        /// <param name="in_stream">The input stream.</param>
        public CSVReader(StreamReader in_stream)
        {
            if (in_stream == null) throw new ArgumentNullException("in_stream");
            sourcefile = in_stream;
        }

        /// <summary>
        /// Constructor to allow reading a CSV file from a string of characters.
        /// </summary>
        /// <param name="csv_string">The string of characters to read from.</param>
        public CSVReader(string csv_string)
        {
            if (csv_string == null) throw new ArgumentNullException("csv_string");
            // CRLF is replaced before lone CR; otherwise "\r\n" would become "\n\n" and produce an
            // extra blank line. After this, ReadLine only needs to split on '\n'.
            sourcestring = csv_string.Replace("\r\n", "\n").Replace("\r", "\n");
        }

        /// <summary>
        /// Reads a row from the CSV file and splits into the individual fields, assuming
        /// a comma as field separator.
        /// </summary>
        /// <returns>An array of zero or more strings containing each field</returns>
        public List<string> ReadRow()
        {
            string linestring = ReadLine();

            // handle null case
            if (linestring == null) return null;

            // An odd number of quote characters means a quoted field continues past the line
            // break. For example, "a,b has 1 quote, so more lines are read.
            bool quotes_balanced = (CountQuotes(linestring) & 1) == 0;
            // Blank lines are skipped too. A blank line at the end of the input with nothing after
            // it ends the data (returns null) instead of yielding an empty row.
            while (!quotes_balanced || linestring == "")
            {
                string linenext = ReadLine();
                if (linenext == null)
                {
                    if (quotes_balanced == true) return null;
                    else throw new CSVException("Unterminated CSV row");
                }
                quotes_balanced = (CountQuotes(linenext) + (quotes_balanced ? 0 : 1) & 1) == 0;
                // Lines are rejoined with "\n", so a multi-line field always holds LF, whatever
                // the file used.
                if (linestring != "") linestring += "\n";
                linestring += linenext;
            }

            List<string> row = ParseRow(linestring, QuoteCharacter);
            return row;
        }

		/// <summary>
		/// Attempt to read a row from the CSV file and splits into the individual fields.
		/// </summary>
		/// <param name="row">An null-initialized collection of strings containing each field</param>
		public bool ReadRow(out List<string> row)
		{
			// Returns false only at end of input. An empty row still returns true.
			row = ReadRow();
			return row != null;
		}

        /// <summary>
		/// Parse the given CSV row, returning the individual fields as an string array.
		/// <para>The quote_char specifies the character used to enclose field values containing commas;
		/// it is a double quote "\"" for standard CSV files.</para>
        /// </summary>
        /// <param name="row">A string/line containing comma-separated values</param>
		/// <param name="quote">The character used to quote fields (default is double quote, standard for CSV files)</param>
        /// <returns>An array of zero or more strings containing the fields in the row</returns>
        static public List<string> ParseRow(string row, char quote = '"')
        {
			var fields = new List<string>();

            int pos = 0;
			
			string quote_s = quote.ToString();
			string dbl_quote_s = quote.ToString() + quote.ToString();

			bool has_next = false;

			while (pos < row.Length)
            {
				if (row[pos] == quote) // quoted field
				{
					// find the next double quote not followed by another double quote
					// Be mindful that the string may contain double quotes and commas
					// to start with.
					var closing_quote = pos + 1;
					// A pair of quote characters is an escaped quote and is skipped as a unit.
					// Example: "a""b",c yields the field a"b.
					while (true) // a closing quote will always be found
					{
						closing_quote = row.IndexOf(quote, closing_quote);
						if (closing_quote < 0)
							throw new CSVException("Quoted field not closed: " + row);

						if (row.IndexOf(quote, closing_quote + 1) != closing_quote + 1)
							break;
						// else the quote is preceded by a second quote, keep looking
						closing_quote += 2;
					}
					// Only a comma may follow the closing quote. "a"b or "a" ,b throws.
					if (row.Length > closing_quote + 1 && row[closing_quote + 1] != ',')
						throw new CSVException("Quoted field is not immediately follewed by a comma: " + row);

					// "" yields an empty field. """" yields a single quote character.
					if (closing_quote > pos + 1)
					{
						string field = row.Substring(pos + 1, closing_quote - pos - 1);
						// We really want to revert double-characters to single characters, but only for
						// the quote character in use! We don't want to accidentally replace double-commas
						// with single-commas if the quote character is $, for example, and the field contains
						// double-commas in it.
						field = field.Replace(dbl_quote_s, quote_s);
						fields.Add(field);
					}
					else // Special case: empty field
					{
						fields.Add("");
					}

					// Because of the check above, any next comma sits right after the closing
					// quote.
					int next_comma = row.IndexOf(',', closing_quote + 1);
					if (next_comma < 0) // no more commas found, we've reached the end of the row
					{
						pos = row.Length;
						has_next = false;
					}
					else
					{
						pos = next_comma + 1;
						has_next = true;  // there is another field after this field
					}
				}
				else // unquoted field
				{
					var next_comma = row.IndexOf(',', pos);
					var next_quote = row.IndexOf(quote, pos);
					// A quote before the next comma in an unquoted field is rejected. For example,
					// ab"c,d throws.
					if (next_quote >= pos && next_quote < next_comma)
						throw new CSVException("Field containing a quote is not enclosed in quotes: " + row);
					if (next_comma < 0) // no commas found
					{
						fields.Add(row.Substring(pos));
						pos = row.Length;
						has_next = false; // this will be the last field
					}
					else if (next_comma == pos) // empty field
					{
						fields.Add("");
						pos++;
						has_next = true;
					}
					else
					{
						var field = row.Substring(pos, next_comma - pos);
						fields.Add(field);
						pos = next_comma + 1;
						has_next = true; // there is another field after this field
					}
					
				}
            }
            // A trailing comma means a final empty field: "a," gives ["a", ""] and "," gives ["",
            // ""].
            if (has_next)
				fields.Add("");

			return fields; // empty rows return a zero-length list, never null
        }

        /// <summary>
        /// Helper function to count quote characters in a string.
        /// </summary>
        /// <param name="s">String to be checked</param>
        /// <returns></returns>
        private int CountQuotes(string s)
        {
            // Starts at -1 so the count equals the number of matches: "x" gives 0, and a""b gives
            // 2.
            int i = -1;
            int pos = -1;
            do
            {
                i++;
                pos = s.IndexOf(QuoteCharacter, pos + 1);
            } while (pos >= 0);
            return i;
        }

        /// <summary>
        /// Reads a line from the CSV file or input string. 
        /// </summary>
        /// <returns>A line from the file or source string.</returns>
        string ReadLine()
        {
            Debug.Assert(!(sourcefile != null && sourcestring != null), "CSVReader has both sourcefile and sourcestring defined!");
			
            if (sourcefile != null)
            {
                // EndOfStream is checked first, so a final line break does not produce an extra
                // empty line.
                if (sourcefile.EndOfStream) return null;
				string line = sourcefile.ReadLine();
				// If this is the first line in the file, and it begins with the 3-byte UTF-8 byte order marker
				if (sof && line.Length > 0 && line[0] == '\uFEFF')
					line = line.Substring(1);
				// Cleared after the first line whether or not it had a byte order mark, so only
				// the first line is ever stripped.
				sof = false;
				return line;
			}
            //else we read from a string instead
            if (sourcestringpos >= sourcestring.Length) return null; // nothing left
            int pos = sourcestring.IndexOf('\n', sourcestringpos);
            string s = null;
            if (pos < 0) // No more newlines in the input string. Return the rest of it.
            {
                s = sourcestring.Substring(sourcestringpos);
                pos = sourcestring.Length; //if we don't do this, the next call to readline will throw an exception for an invalid startindex
            }
            else // return from position 'i' up to and including position of 'pos'.
            {
                s = sourcestring.Substring(sourcestringpos, pos - sourcestringpos);
            }
            // Moves past the '\n'. After a final newline the position equals Length, so the next
            // call returns null. "a\n\nb" yields "a", "", "b".
            sourcestringpos = pos + 1;
            return s;
        }
    }
}
