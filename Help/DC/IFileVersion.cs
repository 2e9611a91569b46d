/*
 * Read-only version, description, comment, company and product strings tied to a file through
 * FileUID, plus a Collected flag.
 */
using System;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database.AppData;

namespace Alvovio.Help.DC
{
    public interface IFileVersion
    {
        long FileUID { get; }
        string Version { get; }
        string FileDescription { get; }
        string Comments { get; }
        string CompanyName { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        bool Collected { get; }
    }
}
