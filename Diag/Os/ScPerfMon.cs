/*
 * Reads Windows performance counters for logical disks, paging files and processor performance,
 * writes one PerfMon row per counter instance, then publishes a grid view of them. Counters whose
 * names start with "%" are calculated from successive samples, so they are held back and written
 * only after sampling; all others are written at once. Unreadable categories, instances and
 * counters are skipped silently, while cancellation propagates and rolls back the transaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collects perfmon counters for processor performance, paging file usage and disk space
    /// </summary>
    public class ScPerfMon : Collector
    {
        public override string ProgressOperation
        {
            get
            {
                return "ScPerfMonDescription_LT";
            }
        }

        /// <summary>
        /// Pairs a counter with its category and instance and keeps its last two samples, so a
        /// value can be averaged over one interval.
        /// </summary>
        private class PerfmonCounter
        {
            public PerformanceCounterCategory Category;
            public string InstanceName;
            public PerformanceCounter Counter;
            private double value1 = 0;
            private double value2 = 0;

            /// <summary>
            /// Shifts the newest sample into value1 before reading a new one; a failed read records
            /// 0.
            /// </summary>
            public void NextValue()
            {
                value1 = value2;
                try { value2 = Counter.NextValue(); }
                catch { value2 = 0.0; }
            }

            public string Value
            {
                get
                {
                    try
                    {
                        // Only "%" counters use the stored samples; the others report RawValue,
                        // the counter's current raw reading.
                        if (Counter.CounterName.StartsWith("%"))
                        {
                            switch (Counter.CounterName)
                            {
                                case "% Free Space":
                                    return value2.ToString("f2");
                                case "% Disk Time":
                                case "% Disk Read Time":
                                case "% Disk Write Time":
                                case "% Idle Time":
                                case "% Usage":
                                case "% Usage Peak":
                                    // These counters report the mean of the last two samples; for
                                    // example, 40 and 60 give "50.00".
                                    return ((value1 + value2) / 2).ToString("f2");
                                default:
                                    return value2.ToString("f2");
                            }
                        }
                        else
                        {
                            return Counter.RawValue.ToString();
                        }
                    }
                    catch { return "0"; }

                }
            }
        }

        public override SdCmdTbl.Status Run()
        {
            // Only cancellation rolls back; other errors are swallowed inside the collection, so
            // the view and the commit follow whenever the run is not cancelled.
            Sql.TransactionBegin(Db);

            try
            {
                CollectAndPopulatePerfCounters();
            }
            catch (OperationCanceledException)
            {
                Sql.TransactionRollBack(Db);
                throw;
            }
            AddView();
           
            Sql.TransactionEnd(Db);

            return SdCmdTbl.Status.Complete;
        }
     
        private void CollectAndPopulatePerfCounters()
        {
            List<string> performnceCounters = new List<string>() { "LogicalDisk", "Paging File", "ProcessorPerformance" };

            ResetProgress(ProgressModeType.Marquee, "GetPerfMonMSettings_LT");

            // Holds "%" counters until they have been sampled.
            List<PerfmonCounter> CounterWaitFor = new List<PerfmonCounter>();
            try
            {
                foreach (var category in PerformanceCounterCategory.GetCategories())
                {
                    if (performnceCounters.Contains(category.CategoryName)) // only PerfmonCounter of interest
                    {
                        // Progress is reset for each matched category.
                        ResetProgress(ProgressModeType.Percentage, "GetPerfMonMSettings_LT", performnceCounters.Count);
                        try
                        {
                            foreach (var instance in category.GetInstanceNames()) //Get Instance names of perfmon Counter
                            {
                                try
                                {
                                    foreach (var counter in category.GetCounters(instance)) //Get PerfmonCounters in selected instance
                                    {
                                        // Checked once per counter so that cancellation is
                                        // honoured between reads.
                                        CheckForCancel();
                                        var perfMonCounter = new PerfmonCounter()
                                        {
                                            Category = category,
                                            InstanceName = instance,
                                            Counter = counter
                                        };
                                        // Non-"%" counters are written immediately from their raw
                                        // value and need no sampling.
                                        if (counter.CounterName.StartsWith("%")) //If counter starts with % need to call NextValue 3 times to get the data
                                        {
                                            CounterWaitFor.Add(perfMonCounter);
                                        }
                                        else { WriteCounter(perfMonCounter); } //write perfmon counter information to Db
                                        IncrementProgress();
                                    }
                                }
                                catch (OperationCanceledException) { throw; }
                                catch { }
                            }
                        }
                        catch (OperationCanceledException) { throw; }
                        catch { }
                    }
                }
            }
            catch (OperationCanceledException) { throw; }
            catch { } 

            // The first NextValue of a calculated counter has no earlier sample to compare
            // against, so it returns 0.
            CounterWaitFor.ForEach((counter) => counter.NextValue()); //Call NextValue() first time to initialize PerfmonCounter

            // The one-second sleeps give the later samples a measurable interval; after the third
            // call, value1 and value2 hold samples taken about one second apart.
            Thread.Sleep(1000);

            CounterWaitFor.ForEach((counter) => counter.NextValue()); //Call NextValue() second time to initialize PerfmonCounter

            Thread.Sleep(1000);

            CounterWaitFor.ForEach((counter) => counter.NextValue()); //Call NextValue() third time to initialize PerfmonCounter

            CounterWaitFor.ForEach((counter) => WriteCounter(counter)); //perfmon counter with % start give correct values after 3rd NextValue() write counter data to DB

            
        }

        private void WriteCounter(PerfmonCounter counter)
        {
            try
            {
                // A write failure drops only this counter's row.
                new PerfMon()
                {
                    Object = counter.Category.CategoryName,
                    Instance = counter.InstanceName,
                    Counter = counter.Counter.CounterName,
                    ExplainText = counter.Counter.CounterHelp,
                    TimeSpan = counter.Counter.InstanceLifetime.ToString(),
                    Parent = counter.Counter.MachineName,
                    Value = counter.Value
                }.Write(Db);
            }
            catch { }
        }

        private void AddView()
        {
            Sql q = new Sql(Db, PerfMonTbl.ToString());
            q.AddFields(PerfMonTbl.Object_LTH, PerfMonTbl.Instance_LTH, PerfMonTbl.Counter_LTH, PerfMonTbl.Value_LTH, PerfMonTbl.TimeSpan_LTH, PerfMonTbl.ExplainText_LTH);
            q.AddOrderBy(PerfMonTbl.Object_LTH, Sql.OrderBy.Acsending);
            // Value is shown as a decimal so the grid sorts it numerically rather than as text.
            q.FieldDisplayTypes = new List<FieldDisplayType>() { new FieldDisplayType("Value_LTH", typeof(decimal)) };
            new ScGridView(q, Source, "Os_LT\\Info_LT\\PerMonCounter_LT").Write(Db);
        }
    }
}
