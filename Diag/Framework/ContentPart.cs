/*
 * Parts of file content; All is 3, Head (1) plus Tail (2).
 */
namespace Alvovio.Diag.Framework
{
	public enum ContentPart
	{
		None    = 0x00,
		Head    = 0x01,
		Tail    = 0x02,
		All     = 0x03
	}
}
