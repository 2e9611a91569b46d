using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Always quotes with '"', whatever QuoteCharacter a CSVReader is set to.
    /// </summary>
    public class CSVWriter
    {
        /// <summary>
        /// A field containing any of these characters is quoted even when AreAllFieldsQuoted is
        /// false.
        /// </summary>
        static char[] special_chars = new char[]{',','"','\r','\n'};

		/// <summary>
		/// Specify if all fields written by WriteRow should be quoted in the CSV output text file.
		/// If false, only fields that need to be quoted will be quoted.
		/// The default is false, to produce regular CSV files, like Excel does.
		/// </summary>
		public bool AreAllFieldsQuoted { get; set; }

        StreamWriter destfile = null;
        StringBuilder deststring = null;
		bool written_bom = false;

		/// <summary>
		/// Prepare a new instance of a CSV File Writer class, to produce either a CSV output stream or string.
		/// For internal use. Prefer to use the public constructor instead.
		/// </summary>
		private CSVWriter()
		{
			AreAllFieldsQuoted = false;
		}

		public CSVWriter(StreamWriter out_stream, bool write_bom = true)
			:this()
		{
			// false means a byte order mark is still owed. write_bom = false marks it as already
			// written.
			written_bom = !write_bom;
			if (out_stream == null) throw new ArgumentNullException("out_stream");
			destfile = out_stream;
		}

		public CSVWriter(StringBuilder csv_string)
			:this()
		{
			if (csv_string == null) throw new ArgumentNullException("csv_string");
			deststring = csv_string;
		}

        public void WriteRow(ICollection row)
        {
            _WriteRow(ToCSV(row, AreAllFieldsQuoted));
        }

		/// <summary>
		/// Converts the specified generic collection, such as IColleciton or IEnumerable{T}, to a valid CSV row.
		/// </summary>
		/// <param name="row">Items to output in CSV row.</param>
		/// <param name="quote_all_fields">If true, all fields will be quoted in the output row, otherwise quotes
		/// will be added to the output row as needed for quotes, commas, \r and \n characters only.</param>
		/// <returns></returns>
		static public string ToCSV(IEnumerable row, bool quote_all_fields = false)
        {
			StringBuilder sb = new StringBuilder(1024);
			bool first = true;
			foreach (var o in row)
			{
				// The comma goes before every cell but the first, even after an empty first cell.
				if (!first) sb.Append(',');
				sb.Append(EncodeCell(o, quote_all_fields));
				first = false;
			}
			return sb.ToString();
        }

		/// <summary>
		/// Converts the specified generic collection, such as IColleciton or IEnumerable{T}, to a valid CSV row.
		/// </summary>
		/// <param name="row">Items to output in CSV row.</param>
		/// <param name="quote_all_fields">If true, all fields will be quoted in the output row, otherwise quotes
		/// will be added to the output row as needed for quotes, commas, \r and \n characters only.</param>
		/// <returns></returns>
		static public string ToCSV(IEnumerable<string> row, bool quote_all_fields = false)
		{
			StringBuilder sb = new StringBuilder(1024);
			bool first = true;
			foreach (var o in row)
			{
				// The comma goes before every cell but the first, even after an empty first cell.
				if (!first) sb.Append(',');
				sb.Append(EncodeCell(o, quote_all_fields));
				first = false;
			}
			return sb.ToString();
		}

		static private string EncodeCell(object item, bool quote_all_fields = false)
        {
			// A null item, or a ToString that returns null, both become an empty field.
			string retval = (item ?? "").ToString() ?? "";
			if (quote_all_fields || retval.IndexOfAny(special_chars) >= 0)
			{
				// Embedded quotes are doubled: a"b becomes "a""b", and 1,5 becomes "1,5".
				return '"' + retval.Replace("\"", "\"\"") + '"';
			}
			return retval;
        }

        void _WriteRow(string row)
        {
            if (deststring != null)
            {
                // AppendLine and WriteLine both end the row with the writer's newline, not with a
                // bare '\n'.
                deststring.AppendLine(row);
            }
            if (destfile != null)
            {
				// The mark is only written at stream position 0, so appending to an existing
				// non-empty stream adds no mark.
				if (!written_bom && destfile.BaseStream.Position == 0L)
				{
					destfile.Write('\uFEFF');
					written_bom = true;
				}
				destfile.WriteLine(row);
            }
        }
    }
}
