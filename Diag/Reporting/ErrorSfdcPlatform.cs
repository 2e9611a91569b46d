/*
 * Carries the message, platform name, version and an SdSystemReporting snapshot for an Sfdc
 * platform error ping, at JSON version 0.
 */
#region

using System;
using Alvovio.Diag.Database;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class ErrorSfdcPlatform : JsonPingVersion, IErrorSfdcPlatform
    {
        #region IErrorSfdcPlatform Members

        public string Message { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }
        public SdSystemReporting SdSystem { get; set; }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        #endregion
    }
}
