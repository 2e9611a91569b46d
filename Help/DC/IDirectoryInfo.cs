/*
 * Extends IFsObject for directories, listing subdirectories and files as seen through a given
 * SystemView.
 */
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Db = Alvovio.Diag.Framework.Db;

namespace Alvovio.Help.DC
{
    public interface IDirectoryInfo : IFsObject
    {
        bool IsComplete { get; }

        ICollection<IDirectoryInfo> GetSubdirs(SystemView view);
        ICollection<IFileInfo> GetFiles(SystemView view);
    }
}
