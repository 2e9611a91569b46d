/*
 * A report test that groups other tests and article links under one title. A section can be filled
 * from a Reporter, whose tests are added grouped by status. It can also be filled by a subclass
 * that overrides DoTests and calls AddTest, which folds each test's status into the section's. The
 * XmlInclude attributes let serialized test lists hold single- and multi-column tests. Sections
 * can be translated, copied to the clipboard, or rendered as indented text, recursing into child
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	[Language.LocalizeAttribute]
	[XmlInclude(typeof(RptTestSingleCol))]
	[XmlInclude(typeof(RptTestMultipleCol))]
	public class RptTestSection : RptTest, ICopyableReportTest
	{
		private LtString _Title;

		// Properties
		public bool IsStatusGood
		{
			get
			{
				// Passed and Ignored count as good; every other status, Empty included, does not.
				return (Status == SdRptTbl.StatusType.Passed || Status == SdRptTbl.StatusType.Ignored);
			}
		}

		public List<RptTest> RptTestList { get; set; }
		public virtual List<RptKb> RptKbList { get; set; }
		public virtual List<RptTitle> RptTitleList { get; set; }
		public string Title 
		{ 
			get { return _Title == null ? string.Empty : _Title.Text; }
			set { _Title = new LtString(value); }
		}

		public RptTestSection()
		{
			RptTitleList = new List<RptTitle>();
			RptKbList = new List<RptKb>();
			RptTestList = new List<RptTest>();
		}

		/// <summary>
		/// A null reporter leaves an empty, untitled section.
		/// </summary>
		public RptTestSection(Reporter reporter) : this()
		{
			if (reporter != null)
			{
				Title = reporter.Title;
				Status = reporter.Status;
				RptKbList.AddRange(reporter.RptKbList.ToArray());
				// Tests are copied in the enum's value order, so the list ends up grouped by
				// status. Hidden and All are left out, so tests carrying those statuses are not
				// copied.
				foreach (SdRptTbl.StatusType statusType in Enum.GetValues(typeof(SdRptTbl.StatusType)))
				{
					if (statusType != SdRptTbl.StatusType.Hidden && statusType != SdRptTbl.StatusType.All)
						AddTests(reporter, statusType);
				}
			}
		}

		private void AddTests(Reporter reporter, SdRptTbl.StatusType status)
		{
			try
			{
				RptTestList.AddRange(reporter.RptTestList.FindAll(p => p.Status.Equals(status)).ToArray());
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Template step: runs the subclass's tests, then turns a status still Empty into Passed,
		/// and returns this section for chaining.
		/// </summary>
		public RptTestSection Tests()
		{
			DoTests();

			UpdateStatus();

			return this;
		}

		protected virtual void DoTests()
		{
		}

		/// <summary>
		/// Use this rather than RptTestList.Add, so that the section's status follows its tests.
		/// </summary>
		public void AddTest(RptTest rptTest)
		{
			RptTestList.Add(rptTest);
			UpdateStatus(rptTest.Status);
		}

		public void UpdateStatus(SdRptTbl.StatusType newStatus)
		{
			Status = SdRptTbl.UpdateStatus(Status, newStatus);
		}

		private void UpdateStatus()
		{
			if (Status == SdRptTbl.StatusType.Empty)
			{
				Status = SdRptTbl.StatusType.Passed;
			}
		}

		public override void Translate(DbLang dbLang, string isoLang)
		{
			if (_Title != null)
			{
				_Title.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
			}
			foreach (RptTest rptTest in RptTestList)
			{
				rptTest.Translate(dbLang, isoLang);
			}
			foreach (RptKb rptKb in RptKbList)
			{
				// Articles are translated to the global ScGlobal.Iso language, not to isoLang.
				rptKb.SetTranslation(ScGlobal.Iso, dbLang);
			}
		}

		public void SetTitle()
		{
			// The set title values from the RptTitleList

			// Note: this function is being called for each RptTest item
			//		later if testing needs different titles then it will have
			//		to move into the RptTest

			if (string.IsNullOrEmpty(Title))
			{
				// The first entry matching the status, or marked All, wins; a title already set is
				// never replaced.
				foreach (RptTitle rptTitle in RptTitleList)
				{
					if (rptTitle.Status == Status || rptTitle.Status == SdRptTbl.StatusType.All)
					{
						Title = rptTitle.Title;
						return;
					}
				}
			}
		}

		#region copy to clipboard

		public override void CopyToClipboard(StringBuilder clipboardData)
		{
			string temp = Enum.GetName(typeof(SdRptTbl.StatusType), Status) + "\t" + "Title: " + Title;
			clipboardData.AppendLine(temp);

			if (RptKbList.Count > 0)
			{
				clipboardData.AppendLine("\tAlvovio articles:");
				foreach (RptKb kb in RptKbList)
				{
					clipboardData.Append("\t");
					kb.CopyToClipboard(clipboardData, true);
				}
			}
			if (RptTestList.Count > 0)
			{
				foreach (RptTest rpt in RptTestList)
				{
					clipboardData.Append("\t");
					rpt.CopyToClipboard(clipboardData);
				}
			}
		}

		#endregion

		/// <summary>
		/// Child tests that implement ICopyableReportTest render themselves one indent level
		/// deeper; any other test shows only its type name.
		/// </summary>
		public string GetTestText(int indent, DbLang local, DbLang sdb)
		{
			var sb = new StringBuilder();
			var indentStr = new String('\t', indent);
			// The status and title are passed to Translate with sdb, while the articles heading
			// further down uses the local database.
			sb.AppendLine(indentStr + Help.LtStringEx.Translate(LtString.Format(Status), sdb) + "\t" + Help.LtStringEx.Translate(Title, sdb));

			if (RptKbList.Count > 0)
			{
				sb.AppendLine(indentStr + Help.LtStringEx.Translate("ReportModelSyvenorArticles_LT",local));
				foreach (RptKb kb in RptKbList)
				{
					sb.AppendLine(indentStr + "\t" + Help.LtStringEx.Translate(kb.Title, sdb));
					sb.AppendLine(indentStr + "\t\t" + Help.LtStringEx.Translate(kb.DestUrl, sdb));
				}
			}
			foreach (RptTest rpt in RptTestList)
			{
				var copyableReportTest = rpt as ICopyableReportTest;
				if (copyableReportTest != null)
				{
					sb.Append(copyableReportTest.GetTestText(indent + 1, local, sdb));
				}
				else
				{
					sb.Append(indentStr + rpt.GetType().Name + Environment.NewLine);
				}
			}

			return sb.ToString();
		}
	}
}
