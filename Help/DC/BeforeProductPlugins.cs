/*
 * Prepares machine-level collectors before the product plugins run. Load builds the collector
 * list, and RunParallelTasks queues every collector's PreCollect and several XmlSerializer
 * constructions on a pool, logging finished collectors while it waits. If any serializer
 * construction failed, it reports the first failure and flags .NET as broken. Otherwise it calls
 * each collector's Collect and then RunCollectors on the calling thread. Reload repeats the
 * parallel run with whatever collectors are already in the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC.OS.Files;
using Alvovio.Help.Globals;

namespace Alvovio.Help.DC
{
    public class BeforeProductPlugins : IPlugin
    {
        /// <summary>
        /// ScDrives is always first in the list; Load appends the factory-supplied collectors after
        /// it.
        /// </summary>
        readonly List<MultiThreadCollector> _MultiThreadCollectors = new List<MultiThreadCollector> { new ScDrives() };
        /// <summary>
        /// Pool threads add to this list concurrently, so every write goes through a lock.
        /// </summary>
        readonly List<Exception> _Exceptions = new List<Exception>();

        private delegate void Action();
        /// <summary>
        /// Runs fn on a pool thread and stores any exception instead of letting it escape, so
        /// RunParallelTasks can check for failures after the wait.
        /// </summary>
        private void CompileXmlSerializer(Action fn)
        {
            try
            {
                fn();
            }
            catch (Exception e)
            {
                lock (_Exceptions)
                {
                    _Exceptions.Add(e);
                }
            }
        }

        public void Init(ObjectName source)
        {
        }

        public void Load(ObjectName source)
        {
            // The list must be complete before the pool starts, because RunParallelTasks iterates
            // it both when queuing and when collecting.
            _MultiThreadCollectors.AddRange(SdFactory.Create<IMinimalOsCollectors>().MultiThreadCollectors);

            RunParallelTasks(source);

            OsInfo.Current.ReplaceFirstOccurrence = false;
            // Sent only after RunParallelTasks returns, so it follows all PreCollect and Collect
            // work.
            OsInfo.Current.Send();
        }

        public void Reload(ObjectName source)
        {
            RunParallelTasks(source);
        }
        private void RunParallelTasks(ObjectName source)
        {
            var pool = new SymThreadPool(32);

            foreach (var iteration in _MultiThreadCollectors)
            {
                // Copies the loop variable so each queued lambda holds its own collector.
                var threadlocal_collector = iteration;
                pool.Begin((p) =>
                               {
                                   threadlocal_collector.PreCollect();
                               });
            }

            // These class opens a file on constructor which is extremely slow so pre-render it
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.CurrentCulture))); });
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.SystemInformation))); });
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.Memory))); });
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.DotNet))); });
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.SdSystem))); });
            pool.Begin((p) => { CompileXmlSerializer(() => new XmlSerializer(typeof(Diag.Os.PageFile))); });

            // Each false result from Wait triggers another pass that logs newly completed
            // collectors.
            while (!pool.Wait(250))
            {
                LogThreadStatusChanges();
            }
            // One last pass catches collectors that completed between the final poll and the pool
            // finishing.
            LogThreadStatusChanges();

            // many version of windows OS will cause exception on xml serialize.
            if (_Exceptions.Count > 0)
            {
                // Only the first exception is reported, and the early return skips Collect and
                // RunCollectors entirely.
                _Exceptions[0].ReportToAlvovio();
                BrileRoProperties.Current.IsBrokenDotNet = true;
                return;
            }

            var objectName = new ObjectName();
            foreach (var collector in _MultiThreadCollectors)
            {
                collector.Collect(objectName);
            }
            SdFactory.Create<IMinimalOsCollectors>().RunCollectors();
        }

        private void LogThreadStatusChanges()
        {
            // Marking these collectors Logged below means each one is logged once.
            var log = _MultiThreadCollectors.FindAll(p => p.State == MultiThreadCollector.StateType.Completed);
            if (log.Count > 0)
            {
                var sdb = UserSdb.Current;
                // Without a user database nothing is written and the states stay Completed, so a
                // later pass retries them.
                if (sdb == null || sdb.Sdb == null) return;

                var objectName = new ObjectName();
                using (var db = sdb.Sdb.OpenDb())
                {
                    Sql.TransactionBegin(db);
                    foreach (var collector in log)
                    {
                        if (collector.SdCmdLog != null)
                            collector.SdCmdLog.Write(db);
                        // GetSecondsRan truncates, so a PreCollect that took 2.9 seconds is logged
                        // as 2.
                        new SdCmdLog(objectName, SdCmdLogTbl.EntryType.Information, string.Format("Collector {0}'s PreCollect() completed in {1} seconds", collector.GetType().Name, collector.GetSecondsRan())).Write(db);
                        collector.State = MultiThreadCollector.StateType.Logged;
                    }
                    Sql.TransactionEnd(db);
                }
            }
        }
    }
}
