/*
 * Named placeholders for office document elements; Table and Chart add nothing beyond Name.
 */
namespace Alvovio.Help.OfficeDoc
{
	public abstract class OfficeElement
	{
		public string Name {get;set;}
	}

	public class Table : OfficeElement
	{
	}

	public class Chart : OfficeElement 
	{
	}
}
