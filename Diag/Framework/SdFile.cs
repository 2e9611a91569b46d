/*
 * Filesystem helpers that find the nearest existing ancestor of a path, make sure a folder exists,
 * and copy a folder's files. CopyFolderAll relies on IsFolderPresent to create the destination
 * before copying into it.
 */
using System;
using System.IO;

namespace Alvovio.Diag.Framework
{
    public class SdFile
    {
        public static string GetDeepestExistingDirectory(string path)
        {
            // Walks up one level per pass; Path.GetDirectoryName gives null at a root, so the loop
            // ends and null is returned when no level exists.
            while (!string.IsNullOrEmpty(path))
            {
                if (Directory.Exists(path) == true)
                {
                    return path;
                }
                path = Path.GetDirectoryName(path);
            }
            return null;
        }

        /// <summary>
        /// Checks for present of folder, if it doesn't exist, create it
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static bool IsFolderPresent(string folder, out Exception exception)
        {
            exception = null;

            if (!Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                // Re-checks instead of assuming success, so a failed create returns false with the
                // exception set.
                return Directory.Exists(folder);
            }

            return true;
        }

        public static void CopyFolderAll(string sourceFolder, string destFolder)
        {
            Exception ex;
            if (IsFolderPresent(destFolder, out ex) == true)
            {
                if (Directory.Exists(sourceFolder))
                {
                    // Only files directly in the source folder are copied; subfolders are not
                    // copied.
                    string[] files = Directory.GetFiles(sourceFolder);
                    foreach (string file in files)
                    {
                        string name = Path.GetFileName(file);
                        string dest = Path.Combine(destFolder, name);

                        try
                        {
                            // Overwrites existing files; a failure on one file is ignored and the
                            // loop moves on.
                            File.Copy(file, dest, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
