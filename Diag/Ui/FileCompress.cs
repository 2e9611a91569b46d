using System;
using System.IO;
using Ionic.Zip;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Moves the files of a folder into a zip file (CopyFiles: one zip per group of copied items).
    /// </summary>
    public static class FileCompress
    {
        /// <summary>
        /// progress is given the number of files zipped so far. The folder is left empty for the
        /// next group.
        /// </summary>
        public static void CompressFilesToZip(string zipFile, string folder, Action<int> progress)
        {
            string[] files = Directory.GetFiles(folder);
            using (var zip = new ZipFile())
            {
                foreach (string file in files)
                {
                    zip.AddFile(file, "");
                }
                zip.SaveProgress += (s, e) =>
                {
                    if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry && progress != null)
                        progress(e.EntriesSaved);
                };
                zip.Save(zipFile);
            }
            foreach (string file in files)
            {
                File.Delete(file);
            }
        }
    }
}
