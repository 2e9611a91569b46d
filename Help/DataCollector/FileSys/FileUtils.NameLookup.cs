/*
 * Looks up one collected file by name inside a collected directory in the report database and
 * builds its file object from the matching row, or gives null when no row matches.
 */
using System.Data;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help.DataCollector.FileSys
{
    public partial class FileUtils
    {
        /// <summary>
        /// The collected file called filename in dir; the Wow64 view follows the WOW64 parent
        /// link. Null when there is none.
        /// </summary>
        private static IFileInfo LookupByName(Db db, IDirectoryInfo dir, string filename, SystemView view)
        {
            using (var select = new Sql<FsFiles>(db))
            {
                select.AddFields(fileColumns);
                // The Linux-only columns are read only when IsLinuxFileSystem is set.
                if (IsLinuxFileSystem)
                    select.AddFields(linuxFileColumns);
                select.Where
                    .And(view == SystemView.Wow64 ? FsFiles.Wow64ParentDirectory_LTH : FsFiles.ParentDirectory_LTH, SqlWhere.Operator.Equals, dir.UID)
                    .And(FsFiles.Filename_LTH, SqlWhere.Operator.Like, filename);
                // ExecuteRows(1) fetches at most one row, and the loop returns on the first row it
                // sees.
                foreach (DataRow row in select.ExecuteRows(1).Rows)
                {
                    return SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, dir);
                }
                return null;
            }
        }
    }
}
