/*
 * Carries the message, Sfdc product name and version, and the related ProductShortName for an Sfdc
 * value error ping, at JSON version 0.
 */
#region

using Alvovio.Diag.SessionViews;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class ErrorSfdcValue : JsonPingVersion, IErrorSfdcValue
    {
        #region IErrorSfdcValue Members

        public string Message { get; set; }
        public string SfdcProduct { get; set; }
        public string SfdcVersion { get; set; }
        public ProductShortName Product { get; set; }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        #endregion
    }
}
