/*
 * Sends a ping under module DbOpensWhenSave carrying the open database names joined by ", ";
 * constructing an instance sends it at once.
 */
using System.Collections.Generic;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    class DbOpensWhenSave : Ping
    { 
        //main func for the class
        public static void SendPing(List<string> dbOpens)
        {
            new DbOpensWhenSave(dbOpens);               
        }
                
        internal DbOpensWhenSave(List<string> dbOpens)
        {        
            Module = "DbOpensWhenSave";
            ParameterList.Add(new Parameter("Opens", SqlInst.Delimit(dbOpens, ", ")));
            Send();
        }      
    }
}
