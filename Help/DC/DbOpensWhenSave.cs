/*
 * Sends a diagnostic ping named DbOpensWhenSave as soon as it is constructed, with the given names
 * joined by SqlInst.Delimit into one Opens parameter.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.DC
{
    internal class DbOpensWhenSave : Ping
    {
        public static void SendPing(List<string> dbOpens)
        {
            new DbOpensWhenSave(dbOpens);
        }

        internal DbOpensWhenSave(List<string> dbOpens)
        {
            this.Module = "DbOpensWhenSave";
            this.ParameterList.Add(new Parameter("Opens", SqlInst.Delimit(dbOpens, ", ")));
            Send();
        }
    }
}
