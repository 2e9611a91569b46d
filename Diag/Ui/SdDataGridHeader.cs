using System;

namespace Alvovio.Diag.Ui
{
	/// <summary>
	/// One column of a data grid view saved with the report: the property of the row objects it
	/// shows and the text id of its header. Serialized with the view, so it keeps a parameterless
	/// constructor and settable properties.
	/// </summary>
	[Serializable]
	public class SdDataGridHeader
	{
		public string Property { get; set; }
		public string LtId { get; set; }

		public SdDataGridHeader()
		{
		}

		public SdDataGridHeader(string property, string ltId)
		{
			Property = property;
			LtId = ltId;
		}
	}
}
