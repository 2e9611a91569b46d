using Alvovio.Help;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The program's own command-line options; callers cast them to CmdLineOption, and the command
    /// line is looked up by the name the value has there.
    /// </summary>
    internal enum AppCmdLineOption
    {
        /// <summary>
        /// /agenttools: the agent tools pages and session authentication.
        /// </summary>
        AgentTools = CmdLineOption.AgentTools
    }
}
