/*
 * Sends a feedback ping. Send sets the module name, which a subclass can override, adds the rate
 * and comment as parameters, then calls the inherited Send.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    public class FeedbackPing : Ping
    {
        protected virtual string ModuleName
        {
            get
            {
                return "Feedback";
            }
        }

        public void Send(int rate, string comment)
        {
            Module = ModuleName;
            ParameterList.Add(new Parameter("Rate", rate.ToString()));
            ParameterList.Add(new Parameter("Comment", comment));

            Send();
        }
    }
}
