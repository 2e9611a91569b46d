/*
 * Callback given a saved sdbz path, answering Keep or Delete.
 */
namespace Alvovio.Diag
{
	public enum SdbzFileState
	{
		Keep, 
		Delete
	}

	public interface IAfterSdbzSave
	{
		SdbzFileState AfterSdbzSave(string sdbz);
	}
}
