/*
 * Output targets as flags; All (-1) includes both WordDocument and FlowDocument.
 */
using System;

namespace Alvovio.Diag.Document
{
	[Flags]
	public enum Output
	{
		All          = -1,
		WordDocument = 1,
		FlowDocument = 2,

		// Other names callers use.
		Word = WordDocument, FlowDoc = FlowDocument,
	}
}
