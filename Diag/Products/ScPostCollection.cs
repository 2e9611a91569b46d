using System;
using System.IO;
using Alvovio.Diag.Os;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Reporting;
using Alvovio.Help.DC;
using static Alvovio.Diag.Database.ProdScan;
using System.Linq;
using Alvovio.Help.Win;
namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Adds a WPP log view only when this item belongs to the WppLogs group and actually collected
    /// something.
    /// </summary>
    public class ScParseBinaryFilesForWPPLogs : ScBinaryFiles
    {
        protected override void PostCollect(IFileInfoCollector collector)
        {
            base.PostCollect(collector);

            // if wpp logs group exists search for the wpp binary files cabpath based on the filenames
            if (this.Groups.Contains("Selsarex.WppLogs") && this.ItemUIDs != null && this.ItemUIDs.Count > 0)
            {
                // The view's group must match the collector's group so that the view lists the
                // same files.
                var binFilelist = new ViewBinaryFileList() { Path = @"\\\CollectedFiles_LT\WppLogs_LT" };
                binFilelist.Groups.Add("Selsarex.WppLogs");
                this.Views.Add(binFilelist);
            }
        }
    }

    /// <summary>
    /// Same as the binary-file variant, for plain file collections.
    /// </summary>
    public class ScParseFilesForWPPLogs : ScFiles
    {
        protected override void PostCollect(IFileInfoCollector collector)
        {
            base.PostCollect(collector);

            // if wpp logs group exists search for the wpp binary files cabpath based on the filenames
            if (this.Groups.Contains("Selsarex.WppLogs") && this.ItemUIDs != null && this.ItemUIDs.Count > 0)
            {
                var binFilelist = new ViewBinaryFileList() { Path = @"\\\CollectedFiles_LT\WppLogs_LT" };
                binFilelist.Groups.Add("Selsarex.WppLogs");
                this.Views.Add(binFilelist);
            }
        }
    }
}
