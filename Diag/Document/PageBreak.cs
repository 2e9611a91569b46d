/*
 * Page break placement flags; BeforeAndAfterSelf is 1|2 = 3.
 */
using System;

namespace Alvovio.Diag.Document
{
	[Flags]
	public enum PageBreak
	{
		BeforeAndAfterSelf = BeforeSelf | AfterSelf,
		BeforeSelf         = 1,
		AfterSelf          = 2
	}
}
