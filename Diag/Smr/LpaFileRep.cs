/*
 * Packages one file's reputation and LPA results as a ping under the module name LpaFileRep,
 * adding five named parameters in a fixed order. The final status is passed through unchanged
 * except Submit_LT, which is sent as Investigate_LT.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    public class LpaFileRep : Ping
    {
        public LpaFileRep(string repValue,
                            string sha256,
                            string repStatus,
                            string lpaScore,
                            string finalStatus)
        {
            Module = "LpaFileRep";
            ParameterList.Add(new Parameter("rep", repValue));
            ParameterList.Add(new Parameter("sha256", sha256));
            ParameterList.Add(new Parameter("repStatus", repStatus));
            ParameterList.Add(new Parameter("lpaScore", lpaScore));
            ParameterList.Add(new Parameter("recommend",
                finalStatus == "Submit_LT" ? "Investigate_LT" : finalStatus));
        }

        /// <summary>
        /// Maps a numeric status string to its StatusType name, with "5" mapped to Submit. A
        /// non-numeric string makes Convert.ToInt32 throw.
        /// </summary>
        string Convert(string lpaStatusI)
        {
            if (lpaStatusI == "5")
                return SmrLpFileTbl.StatusType.Submit.ToString();
            
            return ((SmrLpFileTbl.StatusType)System.Convert.ToInt32(lpaStatusI)).ToString();
        }
    }
}
