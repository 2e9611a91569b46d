/*
 * Times a user-interface activity and sends its duration as telemetry. Start begins a stopwatch
 * and, when products were given, sets ScriptEngine.Current.ProductScans to this object's list of
 * product scan times. Stop ends timing, clears that slot, stops each entry and sends either a
 * plain timed action or one that also lists each product's scan seconds. Start must be called
 * before Stop, and the engine holds only one ProductScans list at a time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Help.Pings;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    public class TimedUiActivity
    {
        private readonly UiActivityType _Activity;
        private readonly UiModeType _UiMode;

        public CategoryType Category { get; set; }

        /// <summary>
        /// Exposed to the engine as ProductScans between Start and Stop, and matched to products by
        /// short name when the products ping is sent.
        /// </summary>
        private readonly List<ProductScanTime> _ProductScanTimes = new List<ProductScanTime>();
        private readonly Stopwatch _Stopwatch = new Stopwatch();

        private readonly List<ProductShortNameTimed> _Products = new List<ProductShortNameTimed>();

        public TimedUiActivity(UiActivityType activity, UiModeType uiMode)
        {
            _Activity = activity;
            _UiMode = uiMode;
        }

        public TimedUiActivity(UiActivityType activity, UiModeType uiMode, IEnumerable<string> productShortNames)
            : this(activity, uiMode)
        {
            // Every product gets the session id from the current user's settings.
            var sessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId;
            foreach (var productShortName in productShortNames)
            {
                _Products.Add(new ProductShortNameTimed(productShortName, sessionId));
            }
        }

        public TimedUiActivity Start()
        {
            if (_Products.Count > 0)
            {
                // Only activities with products publish the list; any others leave ProductScans as
                // it is.
                ScriptEngine.Current.ProductScans = _ProductScanTimes;
            }
            _Stopwatch.Start();
            return this;
        }

        public void Stop()
        {
            _Stopwatch.Stop();

            // Cleared unconditionally, even when Start set nothing.
            ScriptEngine.Current.ProductScans = null;
            foreach (var productScanTime in _ProductScanTimes)
            {
                productScanTime.Stop();
            }

            if (_Products.Count == 0)
            {
                SendUiAction();
            }
            else
            {
                SendUiActionProducts();
            }
        }

        private void SendUiActionProducts()
        {
            foreach (var product in _Products)
            {
                // Find returns the first entry for the same product. Products with no entry keep
                // their current Seconds.
                var productScanTime = _ProductScanTimes.Find(p => p.Product == product.ShortName);
                if (productScanTime != null)
                {
                    // The cast truncates, so a scan time of 12.9 seconds is stored as 12.
                    product.Seconds = (int)productScanTime.ScanTime.TotalSeconds;
                }
            }
            SelsarexTelemetry.SendUiPing(_Activity.ToString());
            // The activity's seconds are truncated in the same way. ProductCnt counts every
            // product passed in, including those without a scan time.
            JsonPing.Send(new UiActionProductsTimed { Activity = _Activity, Mode = _UiMode, Category = Category, Seconds = (int)_Stopwatch.Elapsed.TotalSeconds, ProductCnt = _Products.Count, Products = _Products });
        }

        private void SendUiAction()
        {
            SelsarexTelemetry.SendUiPing(_Activity.ToString());
            JsonPing.Send(new UiActionTimed { Activity = _Activity, Mode = _UiMode, Category = Category, Seconds = (int)_Stopwatch.Elapsed.TotalSeconds });
        }

        public long GetElapsedTime()
        {
            // Gives milliseconds, unlike the whole seconds sent in the pings, and can be read
            // while the stopwatch is running.
            return _Stopwatch.ElapsedMilliseconds;
        }
    }
}
