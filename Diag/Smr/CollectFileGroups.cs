namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Group names the threat scan's file collections and views share.
    /// </summary>
    public static class CollectFileGroups
    {
        public const string LpaAutorun = "LpaAutorun";
    }
}
