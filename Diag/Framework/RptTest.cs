/*
 * Base for one test line in a report. It has an Id that XML serialization skips, a status that the
 * parameterless constructor starts at Empty, and the translation and clipboard members that each
 * kind of test supplies.
 */
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
	[Language.LocalizeAttribute]
	public abstract class RptTest : NotifyPropertyChanged
	{
		[XmlIgnoreAttribute]
		public string			Id		{ get; set; }
		public SdRptTbl.StatusType	Status	{ get; set; }

		public RptTest()
		{
			Status = SdRptTbl.StatusType.Empty;
		}

	    public RptTest(string id, SdRptTbl.StatusType status)
		{
			Id = id;
			Status = status;
		}

		public abstract void Translate(DbLang dbLang, string isoLang);
		public abstract void CopyToClipboard(System.Text.StringBuilder clipboardData);
	}
}
