using System;
using System.Globalization;
using System.Threading;

namespace Alvovio.Diag.Ui.Net4
{
    /// <summary>
    /// Runs the enclosed code under the invariant culture, so numbers written into the document
    /// do not follow the user's settings; Dispose puts the thread's cultures back.
    /// </summary>
    public sealed class OverrideCurrentCulture : IDisposable
    {
        private readonly CultureInfo _Culture;
        private readonly CultureInfo _UiCulture;

        public OverrideCurrentCulture()
        {
            _Culture = Thread.CurrentThread.CurrentCulture;
            _UiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _Culture;
            Thread.CurrentThread.CurrentUICulture = _UiCulture;
        }
    }
}
