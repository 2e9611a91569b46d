using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Puts a file of the program's temporary folder into the report archive.
    /// </summary>
    public class CollectSdTempFile : ICollectSdTempFile
    {
        public bool AllowExecutables { get; set; }

        /// <summary>
        /// Archives the file and gives its file key. Unless AllowExecutables is set, an executable
        /// file is left out of the archive.
        /// </summary>
        public long Archive(string file)
        {
            using (Db db = ScGlobal.Sdb.OpenDb())
            {
                IFileInfoCollector collector = new FileInfoCollector(db);
                FileExaminerFn filter = null;
                if (!AllowExecutables)
                    filter = (info, contents) => info.ExeFileType == ExecutableFileType.NotExecutable;

                long uid;
                collector.CollectWholeFile(out uid, file, SystemView.Native, filter);
                return uid;
            }
        }
    }
}
