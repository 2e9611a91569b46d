using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public partial class DeleteFolder
    {
        /// <summary>
        /// Deletes by Type: the folder when empty (Container), the folder with everything in it
        /// (ContentsAndSubItems), the files in it (ContentsOnly), the folders in it (SubItemsOnly)
        /// or the files in its folder that match the name part of Path (SpecificContents). Ok when
        /// all went, or when IsFailureOk; a folder that is not there counts as deleted.
        /// </summary>
        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            int failures = 0;
            try
            {
                switch (Type)
                {
                    case DeleteType.Container:
                        if (Directory.Exists(Path))
                            Directory.Delete(Path, false);
                        break;
                    case DeleteType.ContentsAndSubItems:
                        if (Directory.Exists(Path))
                            Directory.Delete(Path, true);
                        break;
                    case DeleteType.ContentsOnly:
                        if (Directory.Exists(Path))
                            foreach (string file in Directory.GetFiles(Path))
                                failures += TryDelete(() => File.Delete(file), bw);
                        break;
                    case DeleteType.SubItemsOnly:
                        if (Directory.Exists(Path))
                            foreach (string dir in Directory.GetDirectories(Path))
                                failures += TryDelete(() => Directory.Delete(dir, true), bw);
                        break;
                    case DeleteType.SpecificContents:
                        string folder = System.IO.Path.GetDirectoryName(Path);
                        if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                            foreach (string file in Directory.GetFiles(folder, System.IO.Path.GetFileName(Path)))
                                failures += TryDelete(() => File.Delete(file), bw);
                        break;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failures++;
            }
            return failures == 0 || IsFailureOk ? SdCmdTbl.Status.Ok : SdCmdTbl.Status.RanError;
        }

        static int TryDelete(Action delete, ScriptBackgroundWorker bw)
        {
            if (bw != null)
                bw.CheckForCancel();
            try
            {
                delete();
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 1;
            }
        }
    }
}
