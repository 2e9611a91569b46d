namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Outcome of building a document for a proactive service: its status and, on error, the
	/// message to show.
	/// </summary>
	public class PsResult
	{
		public enum StatusType { Ok, Error }

		public StatusType Status { get; set; }
		public string Mesg { get; set; }
	}
}
