namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// The navigation buttons of a wizard.
    /// </summary>
    public static class WizardButton
    {
        public enum Type
        {
            Back,
            Next,
            Cancel
        }
    }
}
