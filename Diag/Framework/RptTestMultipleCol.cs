/*
 * A report test shown as a titled table: column headers plus rows of values, each row with its own
 * status. Adding a row folds its status into the table's status through SdRptTbl.UpdateStatus. The
 * table can be translated in place, or copied as tab-separated text for the clipboard. It can also
 * be rendered as indented text through GetTestText, which translates status and cell texts by id
 * against the given language databases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	[Language.LocalizeAttribute]
	public class RptTestMultipleCol : RptTest, ICopyableReportTest
	{
		public LtString Title { get; set; }
		public List<TestColHeader> Headers { get; set; }
		public List<TestRow> Rows { get; set; }

		public RptTestMultipleCol()
		{
			Status = SdRptTbl.StatusType.Empty;
			Headers = new List<TestColHeader>();
			Rows = new List<TestRow>();
		}

		/// <summary>
		/// Replaces the empty header list with the caller's list object itself.
		/// </summary>
		public RptTestMultipleCol(List<TestColHeader> headers)
			: this()
		{
			Headers = headers;
		}

		public RptTestMultipleCol(string id)
			: this()
		{
			Id = id;
		}

		public RptTestMultipleCol(string id, string title)
			: this(id)
		{
			this.Title = new LtString(title);
		}

		public RptTestMultipleCol(string id, string title, List<TestColHeader> headers)
			: this(id, title)
		{
			this.Headers = headers;
		}

		/// <summary>
		/// Rows added straight to Rows skip this status update, so the table's status would not
		/// reflect them.
		/// </summary>
		public void AddTestRow(TestRow testRow)
		{
			Rows.Add(testRow);
			Status = SdRptTbl.UpdateStatus(Status, testRow.Status);
		}

		public override void Translate(DbLang dbLang, string isoLang)
		{
			// Title must be set; the parameterless, id-only and header-only constructors leave it
			// null.
			Title.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
			foreach (TestColHeader header in Headers)
			{
				header.Translate(dbLang, isoLang);
			}
			foreach (TestRow row in Rows)
			{
				row.Translate(dbLang, isoLang);
			}
		}

		public override void CopyToClipboard(StringBuilder clipboardData)
		{
			// Layout: a status-and-title line, then a header line starting with a Status column,
			// then one line per row. Each header and each value is followed by a tab.
			string str = string.Format("{0}    {1}", Enum.GetName(typeof(SdRptTbl.StatusType), Status), Title);
			
			clipboardData.AppendLine(str);

			var headerbuilder =new StringBuilder();
			headerbuilder.Append("\tStatus\t");			
			
			foreach (TestColHeader header in Headers)
			{
				headerbuilder.Append(header.Title);
				headerbuilder.Append("\t");
			}
			clipboardData.AppendLine(headerbuilder.ToString());

			foreach (TestRow row in Rows)
			{
				var sbRow =new  StringBuilder();
				sbRow.Append("\t");
				sbRow.Append(Enum.GetName(typeof(SdRptTbl.StatusType), row.Status));
				sbRow.Append("\t");
				foreach (LtString value in row.Values)
				{
					sbRow.Append(value.Text);
					sbRow.Append("\t");
				}
				clipboardData.AppendLine(sbRow.ToString());
			}
		}

		/// <summary>
		/// Unlike CopyToClipboard, status and cell texts are translated by id with sdb, and the
		/// Status column label uses local. Header titles are appended without translation.
		/// </summary>
		public string GetTestText(int indent, DbLang local, DbLang sdb)
		{
			var sb = new StringBuilder();
			// Example: indent 2 puts two tabs before the title line and three before each header
			// and row line.
			var indentStr = new String('\t', indent);

			sb.AppendLine(indentStr + Help.LtStringEx.Translate(LtString.Format(Status), sdb) + "\t" + Help.LtStringEx.Translate(Title.Id, sdb));
			sb.Append(indentStr + "\t" + Help.LtStringEx.Translate("Status_LT", local));
			foreach (TestColHeader header in Headers)
			{
				sb.Append('\t');
				sb.Append(header.Title);
			}
			sb.AppendLine();

			foreach (TestRow row in Rows)
			{
				sb.Append(indentStr);
				sb.Append('\t');
				sb.Append(Help.LtStringEx.Translate(LtString.Format(row.Status), sdb));

				foreach (LtString value in row.Values)
				{
					sb.Append('\t');
					sb.Append(Help.LtStringEx.Translate(value.Id, sdb));
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}
	}
}
