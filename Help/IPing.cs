/*
 * Exposes read-only identity fields (language, machine, session, version, product), plus settable
 * error, module, parameter list and a ReplaceFirstOccurrence flag.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
    // for strongtype for Ping
    public interface IPing
    {
        string Language { get; }
        string MachineId { get; }
        string SessionId { get; }
        string Version { get; }
        string Product { get; }
        string Error { get; set; }
        string Module { get; set; }
        List<Parameter> ParameterList { get; set; }
        bool ReplaceFirstOccurrence { get; set; }
    }
}
