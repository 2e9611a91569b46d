/*
 * Sends a survey ping with caller-supplied parameters, but only when a user database variable
 * keyed by short name, module and report name holds a non-empty value. The check runs once in the
 * constructor. SendPing copies the parameters into the ping and sends it only if that check
 * passed.
 */
using System;
using System.IO.Compression;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.Pings
{
    public class SurveyPing : Ping
    {
        private bool PingOn;

        public SurveyPing(string shortName, string reportName, System.Collections.Generic.List<Parameter> parameters)
        {
            Module = "SurveyPing"; 
            Error = reportName;
            _Parameters = parameters;

            PingOn = false;

            // Any failure opening or reading the database leaves the ping off.
            try
            {
                // Example: shortName "A" and reportName "R" give the key "A.SurveyPing.R".
                string SurveyDirName = shortName + "." + Module + "." + Error;
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    if (!string.IsNullOrEmpty(DbVar.Get<string>(db, SurveyDirName)))
                    {
                        PingOn = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private System.Collections.Generic.List<Parameter> _Parameters = new System.Collections.Generic.List<Parameter>();
        public void SendPing()
        {
            if (PingOn)
            {
                foreach (Parameter param in _Parameters)
                {
                    ParameterList.Add(param);
                }
                Send();
            }
        }
    }
}
