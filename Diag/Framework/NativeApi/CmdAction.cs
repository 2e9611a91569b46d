namespace Alvovio.Diag.Framework.NativeApi
{
    /// <summary>
    /// What a CmdPacket asks for or reports.
    /// </summary>
    public enum CmdAction
    {
        NativeCommand,
        Cancel,
        Shutdown,
        Started,
        Exception
    }
}
