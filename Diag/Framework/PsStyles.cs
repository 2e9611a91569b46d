namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// The styles a proactive-service flow document gives its elements, by the resource key of each
	/// style in the document's resources.
	/// </summary>
	public class PsStyles
	{
		public PsStyleText Text { get; set; }

		public PsStyles()
		{
			Text = new PsStyleText();
		}
	}

	/// <summary>
	/// Text styles: the key of a kind of text is "Ps" and the kind, e.g. "PsHeader".
	/// </summary>
	public class PsStyleText
	{
		public enum TextStyleType { NormalParagraph, Header, Subheader }

		public string GetStyleString(TextStyleType type)
		{
			return "Ps" + type;
		}
	}

	/// <summary>A heading text of a proactive-service document.</summary>
	public class PsTextHeader : PsText
	{
	}

	/// <summary>A sub-heading text of a proactive-service document.</summary>
	public class PsTextSubheader : PsText
	{
	}
}
