namespace Alvovio.Diag.Ui.Properties
{
    /// <summary>
    /// The UI's resources. Its texts come from the language database (LTIDs), so no key is held
    /// here.
    /// </summary>
    internal static class Resources
    {
    }
}
