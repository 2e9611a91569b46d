/*
 * Contract with one Invoke method taking an SdAction delegate.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Factory
{
	public interface TUiThreadInvoker
	{
		void Invoke(SdAction fn);
	}
}
