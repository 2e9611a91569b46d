/*
 * Base class for collectors whose slow gathering, OnPreCollect, can run on a worker thread before
 * the serial Collect step. PreCollect times that work and marks the collector Completed.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Help.DC
{
    public abstract class MultiThreadCollector : Collector
    {
        public enum StateType { Running, Completed, Logged }
        public StateType State { get; set; }

        public SdCmdLog SdCmdLog { get; set; }

        public abstract void OnPreCollect();

        public void PreCollect()
        {
            _StartTime = DateTime.Now;
            OnPreCollect();
            _EndTime = DateTime.Now;
            State = StateType.Completed;
        }

        public virtual void Collect(ObjectName objectName)
        {
            DirectCmd(objectName, null);
        }

        public int GetSecondsRan()
        {
            if (State == StateType.Running)
                return 0;
            // The cast truncates, so 2.9 seconds gives 2. It returns 0 while the state is Running,
            // the default.
            return (int)_EndTime.Subtract(_StartTime).TotalSeconds;
        }

        private DateTime _StartTime;
        private DateTime _EndTime;
    }
}
