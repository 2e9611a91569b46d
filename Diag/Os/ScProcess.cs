using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// One process name for ScProcessAll.ProcessList, compared without regard to case against
    /// Process.ProcessName (the name without ".exe").
    /// </summary>
    public class ScProcess : ScriptItem
    {
        public string Name { get; set; }

        public ScProcess()
        { }
    }
}
