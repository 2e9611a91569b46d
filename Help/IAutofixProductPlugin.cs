/*
 * Product plugin that looks up a fix handler by id.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
	public interface IAutofixProductPlugin : IProductPlugin
	{
		IAutofixHandler LookupFix(string id);
	}
}
