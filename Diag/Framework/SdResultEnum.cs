namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Result codes of a log condition.
    /// </summary>
    public enum SdResultEnum
    {
        Log,
    }
}
