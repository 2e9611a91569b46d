using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.WinApi;
using WIN32_FIND_DATA = Alvovio.Diag.Framework.WinApi.FileSystem.WIN32_FIND_DATA;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// What LongPath found for a path: the find data of an existing file or directory, or the
    /// path and the error that stopped the lookup.
    /// </summary>
    public class FsData
    {
        public WIN32_FIND_DATA FindData;
        public string Path { get; private set; }
        public WinError Error { get; private set; }

        public FsData(WIN32_FIND_DATA findData)
        {
            FindData = findData;
            Error = WinError.SUCCESS;
        }

        public FsData(string path, WinError error)
        {
            Path = path;
            Error = error;
        }
    }
}
