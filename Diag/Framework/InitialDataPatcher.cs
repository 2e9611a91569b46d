namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// The Windows registration of the start-up data update: fetches and applies it as the shared
    /// patcher does.
    /// </summary>
    public class InitialDataPatcher : Alvovio.Help.DC.InitialDataPatcher
    {
    }
}
