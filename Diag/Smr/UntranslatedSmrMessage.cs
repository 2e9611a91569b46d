/*
 * Reports an SMR status code and its message through the Ping base: the constructor sets the
 * module name, adds two parameters, then sends at once.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;

using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    class UntranslatedSmrMessage : Alvovio.Help.Ping
    {
        public UntranslatedSmrMessage(SmrStatusCode status, string msg)
        {
            Module = "UntranslatedSmrMessage";
            ParameterList.Add(new Parameter("StatusCode", ((int)status).ToString()));
            ParameterList.Add(new Parameter("StatusMsg", msg));
            Send();
        }
    }
}
