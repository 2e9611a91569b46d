/*
 * Each implementation names a product, the provider GUIDs to trace, a base file name, an output
 * folder and a drive space figure in megabytes.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Provider specific directives for WppLogController.StartTrace.
    /// </summary>
    public interface IWppParameters
    {
        string ProductName { get; }
        ICollection<Guid> ProviderGuids { get; }
        string BaseFilename { get; }
        string OutputDirectory { get; }
        uint TotalDriveSpaceMB { get; }
    }
}
