namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Marks the class of a compiled script that holds its Run method.
    /// </summary>
    public interface IScriptSharpRun
    {
    }

    /// <summary>
    /// Marks the class of a script compiled by ScriptSharp.
    /// </summary>
    public interface IScriptSharp
    {
        object Run(params object[] list);
    }
}
