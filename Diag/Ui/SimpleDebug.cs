namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// The debug state of a product's debug options (DebugUiExt).
    /// </summary>
    public static class SimpleDebug
    {
        public enum StateType
        {
            Disabled,
            Enabled,
            EnabledWithReboot
        }
    }
}
