/*
 * Data formats: Binary 0, Text 1, Xml 2 and Html 4; aliases share these values.
 */
namespace Alvovio.Diag.Framework
{
	public enum FormatType
	{
		Binary,
		Text,
		Xml,
		Html = 4,

		// Other names callers use.
		AsPlainText = Text, TextFile = Text, Ascii = Text, NiceDisplayNoWrap = Text, Fazgrid = Text,
		AsHtml = Html,
		Native = Binary,
	}
}
