using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// What SelsarexPaths needs from the product plug-in: its report database and directory mapping.
    /// </summary>
    interface ISelsarexProductWrite
    {
        Db Db { get; }
        void MapDir(SystemView view, string dir, string name);
    }
}
