/*
 * Pairs a status with the title to show when a report or section ends with that status; SetTitle
 * and Rpt.SetSdRpt look entries up by status.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class RptTitle
	{
		public SdRptTbl.StatusType	Status	{ get; set; }
		public string						Title	{ get; set; }

		public RptTitle()
		{
		}

		public RptTitle(SdRptTbl.StatusType status, string title)
		{
			Status	= status;
			Title	= title;
		}
	}
}
