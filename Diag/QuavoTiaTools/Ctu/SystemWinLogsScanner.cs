/*
 * Gives the FileScanner base four log-like file masks and a lazily yielded sequence of Windows and
 * .NET folders to search. The folders come from three roots: the expanded system root, the current
 * user's local application data folder and the System special folder. Fixed paths are yielded as
 * they are. The Logs, Microsoft.NET, Panther and CLR* trees are first checked with
 * Directory.Exists and then expanded through DirectoryWrapper.GetDirectories, so a tree that is
 * missing is skipped rather than enumerated.
 */
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    internal class SystemWinLogsScanner : FileScanner
    {
        public SystemWinLogsScanner()
        {
            FileMasks = new List<string>
            {
                "*.log",
                "*.cab",
                "*.bak",
                "*.etl"
            };
        }

        protected override IEnumerable<string> GetFolders()
        {
            // If the variable were undefined, ExpandEnvironmentVariables would return the text
            // unchanged, and every path below would be built on that literal.
            string systemRoot = System.Environment.ExpandEnvironmentVariables("%systemroot%");
            string localWindows =
                Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    "Microsoft\\Windows");
            // Because this is an iterator, none of these paths is computed until the caller
            // enumerates, and each yield hands over one folder before the next is built.
            yield return systemRoot;
            yield return Path.Combine(systemRoot, "Debug");
            yield return Path.Combine(systemRoot, "inf");
            yield return Path.Combine(systemRoot, "Performance");
            yield return Path.Combine(systemRoot, "security");
            yield return Path.Combine(systemRoot, "SoftwareDistribution");
            string path = Path.Combine(systemRoot, "Logs");
            // Only the descendants of Logs are yielded, at every depth, and not Logs itself;
            // Panther below yields its own path first.
            if (Directory.Exists(path))
            {
                foreach (string folder in this.DirectoryWrapper.GetDirectories(Path.Combine(systemRoot, "Logs"), "*.*",
                    SearchOption.AllDirectories))
                    yield return folder;
            }
            path = Path.Combine(systemRoot, "Microsoft.NET");
            if (Directory.Exists(path))
            {
                // Matches directories named Framework* at any depth, for example both Framework
                // and Framework64, together with any nested folder that has that prefix.
                foreach (string folder in DirectoryWrapper.GetDirectories(path, "Framework*",
                    SearchOption.AllDirectories))
                    yield return folder;
            }
            path = Path.Combine(systemRoot, "Panther");
            if (Directory.Exists(path))
            {
                yield return path;
                foreach (string folder in DirectoryWrapper.GetDirectories(path, "*.*", SearchOption.AllDirectories))
                    yield return folder;
            }
            path =
                Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    "Microsoft");
            if (Directory.Exists(path))
            {
                // The walk has two levels: a top-level CLR* folder such as CLR_v4.0 is not yielded
                // itself, and only the folders that GetDirectories returns for it are.
                foreach (string clrFolder in DirectoryWrapper.GetDirectories(path, "CLR*", SearchOption.TopDirectoryOnly))
                {
                    foreach (string folder in DirectoryWrapper.GetDirectories(clrFolder))
                        yield return folder;
                }
            }
            path =
                Path.Combine(systemRoot, "ServiceProfiles\\LocalService\\AppData\\Local\\Microsoft");
            if (Directory.Exists(path))
            {
                // This is the same two-level CLR* walk, applied to the LocalService profile
                // instead of the current user.
                foreach (string clrFolder in DirectoryWrapper.GetDirectories(path, "CLR*", SearchOption.TopDirectoryOnly))
                {
                    foreach (string folder in DirectoryWrapper.GetDirectories(clrFolder))
                        yield return folder;
                }
            }
            // From here on, paths are yielded without an existence check, so some of them may not
            // exist on a given machine.
            yield return Path.Combine(systemRoot, "ServiceProfiles\\NetworkService\\AppData\\Local\\Temp");
            yield return Path.Combine(localWindows, "WebCache");
            yield return Path.Combine(localWindows, "SettingSync");
            yield return Path.Combine(localWindows, "INetCache\\Virtualized");
            // UsageLogs for four CLR folder names are listed twice: under SysWOW64 here, and under
            // the System special folder below.
            yield return Path.Combine(systemRoot, "SysWOW64\\config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v2.0\\UsageLogs");
            yield return Path.Combine(systemRoot, "SysWOW64\\config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v2.0_32\\UsageLogs");
            yield return Path.Combine(systemRoot, "SysWOW64\\config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v4.0\\UsageLogs");
            yield return Path.Combine(systemRoot, "SysWOW64\\config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v4.0_32\\UsageLogs");
            yield return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System),
                "config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v2.0\\UsageLogs");
            yield return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System),
                "config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v2.0_32\\UsageLogs");
            yield return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v4.0\\UsageLogs");
            yield return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System),
                "config\\systemprofile\\AppData\\Local\\Microsoft\\CLR_v4.0_32\\UsageLogs");
        }
    }
}
