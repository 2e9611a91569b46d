/*
 * Declares a script command with one method, CheckForCancel; IFileInfoCollector holds one through
 * ScriptCmd.
 */
namespace Alvovio.Help.ScriptEngine
{
    public interface IScriptCmd
    {
        void CheckForCancel();
    }
}
