/*
 * Declares the OS product's default optional scripts. Group policy collection is on by default and
 * runs three commands, for XML, text and HTML. The threat scan is off by default and runs one
 * command. Command line options can switch each of them.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Alvovio.Help;
using Alvovio.Help.ScriptEngine;
namespace Alvovio.Diag.Products
{
    class MsftOsOptional
    {
        /// <summary>
        /// This static list is built once, so every caller of MsftOs.DefaultOptionalScripts gets
        /// the same list object.
        /// </summary>
        internal static IEnumerable<OptionalScript> Scripts = new List<OptionalScript>
        {
            new OptionalScript(
                true,
                "GroupPolicyUi_LT",
                new List<OptionalScriptCmd>{
                    new OptionalScriptCmd("Alvovio.Diag.Os.ScGroupPolicyXml"),
                    new OptionalScriptCmd("Alvovio.Diag.Os.ScGroupPolicyTxt"),
                    new OptionalScriptCmd("Alvovio.Diag.Os.ScGroupPolicyHtml")
                })
            {
                // nogrouppolicy switches the group policy script off, and Run_Winsys switches it
                // on.
                CmdLineDisable = CmdLineOption.nogrouppolicy,
                CmdLineEnable = CmdLineOption.Run_Winsys
            },
            new OptionalScript(
                false,
                "BasicThreatScanUi_LT",
                new OptionalScriptCmd("Alvovio.Diag.Smr.ScThreatScan"))
            {
                // The ts (threat scan) command line option turns the threat scan on.
                CmdLineEnable = CmdLineOption.ts
            }
        };
    }
}
