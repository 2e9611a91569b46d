using System;
using System.Windows.Input;

namespace Alvovio.Diag.Ui
{
	/// <summary>
	/// Shows the wait cursor over the application until disposed, then puts back the cursor that
	/// was set before.
	/// </summary>
	public class SdWaitCursor : IDisposable
	{
		readonly Cursor _Previous;

		public SdWaitCursor()
		{
			_Previous = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
		}

		public void Dispose()
		{
			Mouse.OverrideCursor = _Previous;
		}
	}
}
