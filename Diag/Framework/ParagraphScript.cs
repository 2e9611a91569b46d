/*
 * Compiles the script and invokes IScriptSharpRun with the paragraph as its single argument. Any
 * exception from compiling or invoking is swallowed here.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
    public class ParagraphScript : ScriptSharpEx
    {
        public void Run(Paragraph paragraph)
        {
            try
            {
                object[] parameters = new object[] { paragraph };
                Compile().Invoke(IScriptSharpRun, parameters);
            }
            catch (Exception)
            {
            }
        }

    }
}
