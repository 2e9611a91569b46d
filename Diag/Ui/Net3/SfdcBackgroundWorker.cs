using System.ComponentModel;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Provides a background thread for Sfdc operations.
    /// Maintains a reference to the single Sfdc session.
    /// </summary>
    [DesignerCategory("Code")]
    public class SfdcBackgroundWorker : BackgroundWorker
    {

        #region Constructors

        /// <summary>
        /// Prevent instantiation without an SFDC session
        /// </summary>
        public SfdcBackgroundWorker(SfdcSession session)
        {
            // The session is fixed at construction and cannot be replaced later, so workers always
            // use the session they were created with.
            SfdcSession = session;
        }

        #endregion Constructors

        #region Members exposed

        /// <summary>
        /// Provides the SFDC session to the background thread
        /// </summary>
        public SfdcSession SfdcSession { get; private set; }

        #endregion Members
    }
}
