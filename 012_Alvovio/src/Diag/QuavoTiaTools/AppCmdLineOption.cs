using Alvovio.Help;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The program's own command-line options, numbered after the shared CmdLineOption values;
    /// callers cast them to CmdLineOption.
    /// </summary>
    internal enum AppCmdLineOption
    {
        /// <summary>
        /// /agenttools: the agent tools pages and session authentication.
        /// </summary>
        AgentTools = CmdLineOption.EnableDebug + 1
    }
}
