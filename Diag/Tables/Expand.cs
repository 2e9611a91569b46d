/*
 * Replaces each %name% in a string with a value looked up from the source chosen by ExpandBy.
 * Registry views go wholly to Os.ExpandFromReg. Every other kind splits the string into its %…%
 * variables, looks each one up through Lookup and replaces it where found, leaving unfound names
 * as written. With a nonzero command row id each failed name is written to the command log; the
 * short overload logs nothing.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Expands the %name% variables of a path or value from the source its ExpandBy names: the
    /// report's product variables, folder map, database variables, collected environment or the
    /// collected registry. A name that cannot be expanded stays as written and, for a command,
    /// is logged against it.
    /// </summary>
    public static class Expand
    {
        public static string Value(Db db, ExpandBy expandBy, string value)
        {
            // Row id 0 and a null source switch off the command log entries for names that fail.
            return Value(db, expandBy, value, 0, null);
        }

        public static string Value(Db db, ExpandBy expandBy, string value, long cmdRowId, ObjectName source)
        {
            if (string.IsNullOrEmpty(value) || expandBy == ExpandBy.NoExpansion)
                return value;
            // A non-null registry view means the whole value is expanded from the collected
            // registry instead of by the loop below.
            if (Os.ExpandFromReg.RegistryView(expandBy) != null)
                return Os.ExpandFromReg.Value(db, expandBy, value);

            var result = value;
            foreach (var strVar in SdString.StrVarList(value, "%", "%"))
            {
                string found = null;
                // An exception from a lookup is dropped, so a failing source is handled just like
                // a missing name.
                try
                {
                    found = Lookup(db, expandBy, strVar.Var);
                }
                catch (Exception)
                {
                }
                if (found == null)
                {
                    if (cmdRowId != 0)
                        new SdCmdLog(cmdRowId, source, SdCmdLogTbl.EntryType.CmdError, string.Format("Cannot expand {0} in {1} by {2}", strVar.VarInStr, value, expandBy)).Write(db);
                    continue;
                }
                // Replace swaps every occurrence in result; for example "%TEMP%\a;%TEMP%\b" with
                // TEMP found as "C:\t" becomes "C:\t\a;C:\t\b" in one pass.
                result = result.Replace(strVar.VarInStr, found);
            }
            return result;
        }

        static string Lookup(Db db, ExpandBy expandBy, string name)
        {
            switch (expandBy)
            {
                case ExpandBy.ProductVar:
                case ExpandBy.ProductVarMulti:
                    return SdProdVar.Get<string>(db, name);
                case ExpandBy.FsRegMap:
                case ExpandBy.FsRegMapMulti:
                    return FsRegMap.GetPath(db, name);
                case ExpandBy.DbVar:
                    return DbVar.Get<string>(db, name, null);
                case ExpandBy.DosUserVar:
                case ExpandBy.WindowsFolderVar:
                    // A value stored in the collected user environment wins; only when none is
                    // stored does the running process's environment supply it.
                    return OsVarTbl.Get<string>(db, OsVarTbl.VarType.EnvironmentUser, name, null) ?? Environment.GetEnvironmentVariable(name);
                case ExpandBy.DosSystemVar:
                    return OsVarTbl.Get<string>(db, OsVarTbl.VarType.EnvironmentSystem, name, null) ?? Environment.GetEnvironmentVariable(name);
                // Any other ExpandBy reads only the current process environment.
                default:
                    return Environment.GetEnvironmentVariable(name);
            }
        }
    }
}
