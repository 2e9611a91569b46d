/*
 * Drives a memory gauge whose value is the percentage of physical memory in use and whose detail
 * text states how much memory is available. The constructor sets the thresholds and creates a
 * performance counter for available bytes on a background worker. Update combines a sample from
 * that counter with total physical memory read from the diagnostics database, and swallows every
 * failure so the gauge keeps its last values.
 */
using System;
using System.Diagnostics;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
namespace Alvovio.Diag.Ui.Net3
{
    public class MemoryGaugeItem : GaugeItem
    {
        private PerformanceCounter _MemCounter;
        /// <summary>
        /// Zero means the total is not loaded yet, so Update retries the database read on each call
        /// until a nonzero total is stored.
        /// </summary>
        private long _MemTotalBytes;

        public MemoryGaugeItem()
            : base()
        {
            Name = "Memory_LT";
            Value = 0;
            WarningThreshold = 90;
            ErrorThreshold = 95;
            // The counter is created off the calling thread. Until that finishes, or if creation
            // throws, _MemCounter is null and Update skips sampling.
            SdBackgroundWorker.Do(delegate()
            {
                try
                {
                    if (_MemCounter == null)
                    {
                        _MemCounter = new PerformanceCounter("Memory", "Available Bytes");
                    }
                }
                catch
                {
                    //If the perf counter cannot be initialized, stop using it.
                    _MemCounter = null;
                }
            }, (SdAction)null);
        }


        internal void Update()
        {
            try
            {
                if (_MemTotalBytes == 0)
                {
                    using (Db db = App.Current.Sdb.OpenDb())
                    {
                        Memory diagmem = DbVarClass<Memory>.Lookup(db, App.Current.ExecutionDir);
                        _MemTotalBytes = (long)diagmem.TotalPhys;
                    }
                }

                if (_MemCounter != null)
                {
                    // This is the raw "Available Bytes" value, meaning free memory despite the
                    // local name.
                    long toalBytesUsed = _MemCounter.NextSample().RawValue;
                    if (toalBytesUsed >= 0 && _MemTotalBytes > 0)
                    {
                        long toalBytesTotal = _MemTotalBytes;

                        // Example: 4 GiB available of 16 GiB gives (400 + 8) / 16 in GiB units,
                        // which is 25 after integer division, so Value becomes 75 percent used.
                        long toalPercetageUsed = (toalBytesUsed*100 + toalBytesTotal/2)/toalBytesTotal; // +x/2 is for rounding the results
                        toalPercetageUsed = toalPercetageUsed.Constrain(0, 100);
                        int val = (int) (100 - toalPercetageUsed);
                        // Value and Detail are assigned only when the new reading differs.
                        if (val != this.Value)
                        {
                            this.Value = val;
                        }

                        var sizeString = SdConvert.FormatSize(toalBytesUsed);
                        // The formatted size is split into number and unit, and a KB, MB, GB or TB
                        // unit is replaced with its localized text. A result without a space is
                        // used whole with a different message.
                        string[] subString = sizeString.Trim().Split(' ');
                        string size, unit;
                        string detail = string.Empty;
                        
                        if (subString.Length > 1)
                        {
                            size = subString[0].Trim();
                            unit = subString[1].Trim();
                            if (unit.Contains("KB"))
                            {
                                unit = unit.Replace("KB", LtString.Format("KB_LT"));
                            }
                            else if (unit.Contains("MB"))
                            {
                                unit = unit.Replace("MB", LtString.Format("MB_LT"));
                            }
                            else if (unit.Contains("GB"))
                            {
                                unit = unit.Replace("GB", LtString.Format("GB_LT"));
                            }
                            else if (unit.Contains("TB"))
                            {
                                unit = unit.Replace("TB", LtString.Format("TB_LT"));
                            }
                            detail = LtString.Format("BytesFree_LT", size, unit);
                        
                            if (detail != this.Detail)
                            {
                                this.Detail = detail;
                            }
                        }
                        else
                        {
                            detail = LtString.Format("BytesFree1_LT", SdConvert.FormatSize(toalBytesUsed));

                            if (detail != this.Detail)
                            {
                                this.Detail = detail;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
