/*
 * Reports an error tied to a file, with its exception text.
 */
using System;

namespace Alvovio.Diag.Reporting
{
    public interface ISmrWppError
    {
        string File { get; set; }
        string Exception { get; set; }
    }
}
