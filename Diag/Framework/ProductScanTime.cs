using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    ///     Used for individual product stopwatches
    /// </summary>
    public class ProductScanTime
    {
        /// <summary>
        /// One stopwatch per product, so time accumulates across repeated Start and Stop calls.
        /// </summary>
        readonly Stopwatch _Stopwatch = new Stopwatch();

        public TimeSpan ScanTime
        {
            get { return _Stopwatch.Elapsed; }
        }

        public string Product { get; private set; }


        public ProductScanTime(string product)
        {
            Product = product;
        }

        /// <summary>
        ///     Start the stopwatch, continuing from any previous Start/Stop cycle.
        /// </summary>
        public void Start()
        {
            _Stopwatch.Start();
        }


        /// <summary>
        ///     Stop the counter.
        /// </summary>
        public void Stop()
        {
            _Stopwatch.Stop();
        }

        /// <summary>
        ///     Return the entry that matches product, adding a new one to the list if none exists.
        /// </summary>
        public static ProductScanTime Find(List<ProductScanTime> list, string product)
        {
            // With a null list the new entry is returned but kept nowhere, so its time is lost to
            // later lookups.
            if (list == null)
            {
                return new ProductScanTime(product);
            }

            // The product match is exact and case-sensitive; the first match wins.
            ProductScanTime scanTime = list.Find(p => p.Product == product);
            if (scanTime != null)
            {
                return scanTime;
            }

            scanTime = new ProductScanTime(product);
            list.Add(scanTime);
            return scanTime;
        }


    }
}
