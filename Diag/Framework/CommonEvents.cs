using System;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Class representing event driven actions not tied to other specific events
    /// </summary>
    public static class CommonEvents
    {
        /// Event happens right before the application closes
        public static event EventHandler DuringAppShutdown;
        /// <summary>
        /// Raises the event on the calling thread with a null sender. It does nothing if there are
        /// no subscribers.
        /// </summary>
        public static void DoDuringAppShutdown()
        {
            if (DuringAppShutdown != null)
                DuringAppShutdown(null, new EventArgs());
        }
    }
}
