using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help.DataCollector.FileSys
{
    public partial class DirUtils
    {
        /// <summary>
        /// The collected directory at bare_path, found by walking down from its root; null when
        /// it was not collected.
        /// </summary>
        public static IDirectoryInfo LookupByPath(Db db, string bare_path, SystemView view)
        {
            return FollowDirChain(db, bare_path, view);
        }

        /// <summary>
        /// The collected subdirectory of parent called name; the Wow64 view follows the WOW64
        /// parent link.
        /// </summary>
        public static IDirectoryInfo LookupByName(Db db, IDirectoryInfo parent, string name, SystemView view)
        {
            var where = new SqlWhere()
                .And(view == SystemView.Wow64 ? FsDirectories.Wow64ParentDirectory_LTH : FsDirectories.ParentDirectory_LTH, SqlWhere.Operator.Equals, parent.UID)
                .And(FsDirectories.Name_LTH, SqlWhere.Operator.Like, name);
            return LookupSingleItem(db, where, parent);
        }
    }
}
