/*
 * Yields Edge history folders for FileScanner to scan. Only the first package directory under
 * local application data that matches "Microsoft.MicrosoftEdge_*" is searched, recursively, for
 * directories named History. No include or exclude lists are set, so every top-level file in those
 * folders is taken except ".SDDB" files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class EdgeHistoryScanner : FileScanner
    {
        protected override IEnumerable<string> GetFolders()
        {
            // Location for History info is in share versions of AC directory:
            string edgeFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Packages");
            
            if (!Directory.Exists(edgeFolder))
                yield break;

            // Get all directories starting with "Microsoft.MicrosoftEdge_"
            string[] acDirectoryList = DirectoryWrapper.GetDirectories(edgeFolder, "Microsoft.MicrosoftEdge_*", SearchOption.TopDirectoryOnly);
            // No Edge package folder means an empty folder sequence and so no cleanup items.
            if (acDirectoryList.Length == 0)
                yield break;
            
            //Microsoft edge folders exists.
            string[] historyDirectoryList = DirectoryWrapper.GetDirectories(acDirectoryList[0], "History", SearchOption.AllDirectories);
            foreach (var directory in historyDirectoryList)
            {
                yield return directory;
            }            
        }
    }
}
