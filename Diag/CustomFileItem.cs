using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag
{
    /// <summary>
    /// A file the user asked to collect. Pending specs are kept one a line in the report
    /// database variable CustomFiles.Pending ("+" in front: with subfolders), which the
    /// ScCustomFiles collector of the CustomFile scans reads.
    /// </summary>
    public class CustomFileItem
    {
        public string FilePath { get; private set; }
        public long FileUid { get; private set; }
        public bool IncludeSubfolders { get; set; }
        public bool IsPending { get; set; }
        public bool IsError { get; set; }

        /// <summary>
        /// Unique and rising in creation order; lists of items keep this order.
        /// </summary>
        public long Sequence { get; private set; }

        /// <summary>
        /// The line stored in CustomFiles.Pending.
        /// </summary>
        public string FileSpec { get { return (IncludeSubfolders ? "+" : "") + FilePath; } }

        public CustomFileItem(string path, long uid)
        {
            FilePath = path;
            FileUid = uid;
            IsPending = true;
            Sequence = ++_NextSequence;
        }

        /// <summary>
        /// True when the report database holds custom files still to be collected.
        /// </summary>
        public static bool LoadCustomFileScript()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                return !string.IsNullOrEmpty(DbVar.Get<string>(db, "CustomFiles.Pending", ""));
            }
        }

        /// <summary>
        /// Sets the CustomFile scans of every product to run.
        /// </summary>
        public static void EnableCollector()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                SdProdScan.EnableProductScans(db, ProdScan.CategoryType.CustomFile);
            }
        }

        static long _NextSequence;
    }
}
