namespace Alvovio.Diag.QuavoTiaTools
{
	/// <summary>
	/// Defines the required data to download the fix.
	/// Will be populated from the tool resource XML file.
	/// </summary>
	internal class DynamicFixData
	{
		/// <summary>
		/// These values come from the tool resource XML. A null in any message field reaches the
		/// dialog unchanged.
		/// </summary>
		public string Iso { get; set; }
		public string MenuItem { get; set; }
		public string ExecutableName { get; set; }
		public string CommandArguments { get; set; }
		public string InitialPrompt { get; set; }
		public string FailureMessage { get; set; }
		public string HyperlinkTarget { get; set; }
		public string HyperlinkText { get; set; }
		public string SuccessMessage { get; set; }
		public int? MinimumOsMajorVersion { get; set; }
		public bool IsRebootRequired { get; set; }
		/// <summary>
		/// When true, a nonzero exit code means success and zero means failure; see isSuccess.
		/// </summary>
		public bool IsInverseReturnCode { get; set; }
	}
}
