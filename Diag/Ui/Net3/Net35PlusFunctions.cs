using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Window settings that only newer frameworks have (callers check HasProperty first).
    /// </summary>
    public static class Net35PlusFunctions
    {
        public static void SetShowActivated(Window window, bool value)
        {
            window.ShowActivated = value;
        }

        /// <summary>
        /// True when the object's type has a public property of that name.
        /// </summary>
        public static bool HasProperty(this object obj, string name)
        {
            return obj.GetType().GetProperty(name) != null;
        }
    }
}
