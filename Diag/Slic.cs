using System;
using System.IO;

namespace Alvovio.Diag
{
    /// <summary>
    /// The licensing store: licence files (*.slf) lie in Common Program Files\Alvovio Shared\Licenses.
    /// </summary>
    public static class Slic
    {
        /// <summary>
        /// Null where the system has no Common Program Files folder.
        /// </summary>
        public static string GetDefaultDir()
        {
            string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            return string.IsNullOrEmpty(common) ? null : Path.Combine(common, "Alvovio Shared", "Licenses");
        }
    }
}
