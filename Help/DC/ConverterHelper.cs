/*
 * Declares the progress callback delegate used by file collection, which reports a position
 * against a range.
 */
using System.Security.Permissions;
using System.Data.OleDb;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Helper;
using Db = Alvovio.Diag.Framework.Db;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.CarbonDiag.FileCollection.Blob;
using Alvovio.Diag.Database.Sdconfig;
using System.Diagnostics.CodeAnalysis;

namespace Alvovio.Help.DC
{
    /// <summary>
    /// Passed to native code, it is marshalled as a stdcall function pointer; the delegate instance
    /// must stay referenced for as long as native code may call it.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
    public delegate bool ProgressCallbackFn(ulong pos, ulong range);
}
