/*
 * Builds a Ping for the Copy module with a By parameter holding the copy type's name and a count
 * parameter, and sends it during construction.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public class PingCopy : Ping
    {
        public enum CopyType
        {
            Lpa,
            Spe
        }

        public PingCopy(CopyType copyType, int count)
        {
            Module = "Copy";
            ParameterList.Add(new Parameter("By", copyType.ToString()));
            ParameterList.Add(new Parameter("count", count.ToString()));
            Send();
        }
    }
}
