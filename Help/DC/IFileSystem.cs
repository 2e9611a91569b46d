/*
 * Resolves the target path of a symbolic link.
 */
using FS = System.IO;

namespace Alvovio.Help.DC
{
    public interface IFileSystem
    {
        string GetSymbolicLinkTarget(string path);
    }
}
