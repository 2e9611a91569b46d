/*
 * Which file timestamp to use; value 3 takes created or modified.
 */
namespace Alvovio.Diag.Framework
{
	public enum FileDateType
	{
		TimeCreated = 0,
		TimeAccessed = 1,
		TimeModified = 2,
		TimeCreatedOrModified = 3
	}
}
