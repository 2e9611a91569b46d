/*
 * Lets a debug action switch debugging by committing a DebugModel and reports the outcome as a
 * bool.
 */
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public class CmdControlDebug : ConfigureSystemDebugAction.IControlDebug
    {
        DebugModel debugModel = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public CmdControlDebug(DebugModel model)
        {
            debugModel = model;
        }

        /// <summary>
        /// Commits the model with true; a null model counts as success, and any exception is caught
        /// and returned as false.
        /// </summary>
        bool ConfigureSystemDebugAction.IControlDebug.DisableDebug()
        {
            try
            {
                if (debugModel != null)
                {
                    debugModel.Commit(true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works like DisableDebug but commits with false.
        /// </summary>
        bool ConfigureSystemDebugAction.IControlDebug.EnableDebug()
        {
            try
            {
                if (debugModel != null)
                {
                    debugModel.Commit(false);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
