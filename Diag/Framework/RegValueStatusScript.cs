/*
 * Runs a compiled script against one registry value and returns the status it reports, along with
 * a message the script writes into the second argument slot.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using Alvovio.Diag;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
namespace Alvovio.Diag.Framework
{
	/// <summary>
    /// Script which is executed by the ScriptSharp implementation
	/// </summary>
	public class RegValueStatusScript : ScriptSharpEx
    {
        public SdRptTbl.StatusType Run(StRegValue value, out string message)
        {
			message = string.Empty;
			try
			{
				object[] param = new object[2];
				param[0] = value;
				param[1] = string.Empty;
				// The message is read back from param[1] after the call, so the script returns it
				// through that slot, not through the return value.
				SdRptTbl.StatusType res = (SdRptTbl.StatusType)Compile().Invoke(IScriptSharpRun, param);
				message = (string)param[1];
				return res;
			}
			catch(Exception)
			{				
			}
			// Any failure while compiling, invoking or casting gives status None, and message
			// stays empty.
			return SdRptTbl.StatusType.None;

        }
    }
}
