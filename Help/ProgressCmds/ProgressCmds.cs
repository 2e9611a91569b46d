using System;
using System.Collections.Concurrent;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.ProgressCmds
{
    /// <summary>
    /// A progress update command applied to a Progress object.
    /// </summary>
    public abstract class Cmd
    {
        internal abstract void Update(Progress progress);
    }

    public class Message : Cmd
    {
        private string Mesg { get; set; }
        public Message(string message)
        { Mesg = message; }

        internal override void Update(Progress progress)
        {
            progress.Message = Mesg;
        }
    }

    /// <summary>
    /// Progress commands queued from worker threads (Overall), applied in order to a Progress by
    /// the thread that shows it.
    /// </summary>
    public class ProgressReport
    {
        public ConcurrentQueue<Cmd> Overall { get; } = new ConcurrentQueue<Cmd>();

        public void Update(Progress progress)
        {
            Cmd cmd;
            while (Overall.TryDequeue(out cmd))
                cmd.Update(progress);
        }
    }
}
