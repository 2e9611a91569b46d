namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The agent tools' automatic tasks: whether a long-running task may call the definition update.
    /// The agent tools page allows it when it opens.
    /// </summary>
    internal static class AutomaticTasksManager
    {
        internal static bool CallUpdateDefinitionForLRTAllowed;

        public static void setCallUpdateDefinitionForLRTAllowed()
        {
            CallUpdateDefinitionForLRTAllowed = true;
        }
    }
}
