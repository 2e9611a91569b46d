using System;
using System.IO;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Path becomes a single place to handle most path issues in the app
    /// </summary>
    public class SdPath
    {
        /// <summary>
        /// Converts backslashes in the path to the system's directory separator char.
        /// </summary>
        public static string ConvertDirectorySeparatorChar(string path)
        {
            // Converts by default. On Windows the path is returned unchanged.
            return ConvertDirectorySeparatorChar(path, true);
        }

        /// <summary>
        /// If SdPath is given with a bool to represent if we must convert the DirectorySeparatorChar, depending
        /// if true or false, we convert or just return the path respectively.
        /// </summary>
        public static string ConvertDirectorySeparatorChar(string path, bool isPathBackslashConverted)
        {
            // If our system is already a backslash, cascade and return the given path.
            if (Path.DirectorySeparatorChar == '\\')
                return path;

            // Our system's path char is not a backslash and we need a conversion.  We
            // check if the input arg tells us path needs conversion.
            if (!isPathBackslashConverted)
                return path;

            // Our system's path char is not a backslash and conversion is requested
            // so just convert.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
