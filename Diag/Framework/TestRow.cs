/*
 * One row of a multi-column test: a status plus a list of translatable cell values, which the
 * constructors and AddValues fill from strings or from arbitrary objects.
 */
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	public class TestRow
	{
        // Member Variables and Accessors
		public SdRptTbl.StatusType Status { get; set; }
		public List<LtString> Values { get; set; }

        // Constructors
		public TestRow()
		{
			Status = SdRptTbl.StatusType.Empty;
			Values = new List<LtString>();
		}

		public TestRow(SdRptTbl.StatusType status) : this()
		{
			Status = status;
		}

		public TestRow(SdRptTbl.StatusType status, params string[] values) 
            : this(status)
		{
			AddValues(values);
		}

		/// <summary>
		/// Each value is turned into text with ToString, and null gives an empty cell. Example:
		/// (Passed, 3, null) gives the cells "3" and "".
		/// </summary>
		public TestRow(SdRptTbl.StatusType status, params object[] values)
			: this(status)
		{
			AddValues(values);
		}

		public void AddValues(params object[] values)
		{
			foreach (object value in values)
			{
				Values.Add(new LtString(value == null ? string.Empty : value.ToString()));
			}
		}

		/// <summary>
		/// String values are wrapped directly, with no null check.
		/// </summary>
		public void AddValues(params string[] values)
		{
			foreach (string s in values)
			{
				Values.Add(new LtString(s));
			}
		}

        // Tranlation Words
		public void Translate(DbLang dbLang, string isoLang)
		{
			// Translates every cell in place to isoLang.
			foreach (LtString l in Values)
			{
				l.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
			}
		}
	}
}
