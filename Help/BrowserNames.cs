/*
 * Browser identifiers numbered 0 to 5 in declaration order.
 */
namespace Alvovio.Help
{
	public enum BROWSERNAMES
	{
		CHROME,
		FIREFOX,
		INTERNETEXPLORER,
		MICROSOFTEDGE,
		OPERA,
		SAFARI
	}
}
