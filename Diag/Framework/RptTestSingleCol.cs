/*
 * A report test with a single translatable text column, rendered with its status for the clipboard
 * or as indented report text.
 */
using System;
using System.Text;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	[Language.LocalizeAttribute]
	public class RptTestSingleCol : RptTest, ICopyableReportTest
	{
		public LtString Col1 { get; set; }

		public RptTestSingleCol() : base()
		{
		}

		public RptTestSingleCol(string id, SdRptTbl.StatusType status, string col1)
			: base(id, status)
		{
			this.Col1 = new LtString(col1);
		}

		/// <summary>
		/// Col1 must be set; the parameterless constructor leaves it null.
		/// </summary>
		public override void Translate(DbLang dbLang, string isoLang)
		{
			Col1.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
		}
        
		public override void CopyToClipboard(StringBuilder clipboardData)
		{
			string str = string.Format("{0}    {1}",Enum.GetName(typeof(SdRptTbl.StatusType), Status), Col1.Text);
			clipboardData.AppendLine(str);
		}

		public string GetTestText(int indent, DbLang local, DbLang sdb)
		{
			// Example: indent 1 gives a tab, the translated status, a tab, then the column text
			// translated by its id, and finally a newline.
			return new string('\t', indent) + Help.LtStringEx.Translate(LtString.Format(Status),sdb) + "\t" + Help.LtStringEx.Translate(Col1.Id,sdb)+ Environment.NewLine;
		}
	}
}
