using System;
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
}
