/*
 * Shows total processor load as a gauge value. The performance counter is created on a background
 * worker, and each Update call samples it and stores the rounded percentage. Until the counter
 * exists, or if creating it failed, Update leaves Value at 0.
 */
using System;
using System.Diagnostics;


namespace Alvovio.Diag.Ui.Net3
{
    public class CpuGaugeItem : GaugeItem
    {
        public CpuGaugeItem()
        {
            Name = "CPU_LT";
            Value = 0;
            WarningThreshold = 90;
            ErrorThreshold = 95;

            // Creating the counter runs off the calling thread. If it throws, the field stays
            // null, so Update quietly does nothing.
            Framework.SdBackgroundWorker.Do(() =>
            {
                try
                {
                    if (_CpuCounter == null)
                        _CpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                }
                catch
                {
                    _CpuCounter = null;
                }
            });
        }

        PerformanceCounter _CpuCounter = null;

        internal void Update()
        {
            try
            {
                if (_CpuCounter != null)
                {
                    // A new counter's first NextValue returns 0 because a rate needs two samples,
                    // so readings become meaningful from the second Update onward.
                    float f = _CpuCounter.NextValue();

                    // Convert.ToInt32 rounds half to even, so 37.5 becomes 38 and 36.5 becomes 36.
                    Value = Convert.ToInt32(f);
                }
            }
            catch
            {
            }
        }
    }
}
