using Alvovio.Diag;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using System.Windows;
using System.Windows.Threading;

namespace Alvovio.Diag.Ui.Net3
{
    public class Ui3Invoker : TUiThreadInvoker
    {
        /// <summary>
        /// On the dispatcher thread fn runs at once. From any other thread it is queued and the
        /// call returns before fn runs.
        /// </summary>
        public void Invoke(SdAction fn)
        {
            if (Application.Current.Dispatcher.CheckAccess()) // if main thread (prevent race conditions)
            {
                fn(); // just invoke it
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, fn); // go to the Dispatcher thread
            }
        }
    }
}
