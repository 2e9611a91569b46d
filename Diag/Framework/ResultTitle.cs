/*
 * An RptTitle subtype, used as the element type of TestResult.TitleList.
 */
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class ResultTitle: RptTitle
	{
		public ResultTitle()
		{

		}

		public ResultTitle(SdRptTbl.StatusType status, string title) : base(status,title)
		{
		}
	}
}
