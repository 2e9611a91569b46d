/*
 * Constructing CollectFiles does the collection itself: it builds a one-entry list naming the
 * hosts file under the system folder, expanded as a file-system object, and passes it to
 * ScTextFiles.DirectCmd.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Smr
{
    public class CollectFiles
    {
        private List<ScTextFile> _TextFiles;

        public CollectFiles()
        {
            _TextFiles = new List<ScTextFile>
            {
                new ScTextFile
                {
                    Path = @"%System%\drivers\etc\hosts",
                    ExpandBy = ExpandBy.FileSystemObject
                }
            };

            new ScTextFiles(_TextFiles).DirectCmd(new ObjectName(), null);
        }
   }
}
