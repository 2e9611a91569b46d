using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Reads properties from a collected configuration file made of "name=value" lines.
    /// </summary>
    public static class ConfigFileInfo
    {
        /// <summary>
        /// The value of the first line whose name (before the first '=') is the property, ignoring
        /// case and surrounding blanks; null when the file was not collected or has no such line.
        /// </summary>
        public static string LookupProperty(Db db, long fileUid, string property)
        {
            string text;
            try
            {
                text = TextFileCollector.GetFile(db, fileUid);
            }
            catch (FileInfo.FileException)
            {
                return null;
            }

            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), property.Trim(), StringComparison.OrdinalIgnoreCase))
                    return line.Substring(equals + 1).Trim();
            }
            return null;
        }
    }
}
