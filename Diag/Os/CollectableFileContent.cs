using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// A file a user names for collection, recorded in the report: its uid, its full path, and
    /// whether it can be collected (an existing file, not a folder).
    /// </summary>
    public class CollectableFileContent
    {
        public CollectableFileContent(string path, SystemView view)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileUid = new FileInfoCollector(db).CollectFileInfo(path, view);
                IFileInfo info = FileInfo.Lookup(db, FileUid);
                CanonicalPath = info == null ? path : info.NativePath;
                IsCollectable = info != null && info.Exists && !info.IsError && (info.Attributes & FileAttributes.Directory) == 0;
            }
        }

        public long FileUid { get; private set; }
        public string CanonicalPath { get; private set; }
        public bool IsCollectable { get; private set; }
    }
}
