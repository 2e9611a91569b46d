/*
 * Builds the improvements section of the CTU HTML report. AppendData first computes a percentage
 * for each category, then writes a gauge placeholder and a table with one meter row per category.
 * The startup, task and service percentages compare how many startup items of each type were
 * modified with how many exist. The disk percentage compares reclaimed space with the system
 * drive's free space stored in the database. The four values are averaged into the static
 * TotalImprovement, which all instances share, and are also sent as a telemetry ping.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class CtuImprovementReporter : CtuReportSection 
    {
        //Columns
        public static int TotalImprovement;
        private int DiscImproved = 0;
        private int StartUpImproved = 0;
        private int TasksImproved = 0;
        private int ServicesImproved = 0;

        //Extra Data
        private int ModifiedStartupItems = 0, ModifiedTasksItems = 0,  ModifiedServicesItems = 0;
        private int TotalStartupItems = 0, TotalTasksItems = 0, TotalServicesItems = 0;

        protected override string SectionHeader
        {
            get 
            {
                return new LtString("CTU_Report_Improvements_Title_LT").GetTranslation();
            }
        }

        protected override void AppendData(StringBuilder html)
        {
            // This must run before the rows are built, because GetRows reads the fields it fills
            // in.
            CalculateImprovements();

            // The gauge div is written empty, and the right-hand cell holds the two-column item
            // table.
            html.AppendLine("<table><tr><td width=\"50%\" align=\"center\"><div id=\"improvementGauge\" class='gauge'></div></td><td>");
            html.AppendLine("<table border='0' cellpadding='0' class='three-col'>");
            html.AppendLine(string.Format("<tr class='tr-header'><td><h3>{0}</h3></td><td><h3>{1}</h3></td>", new LtString("CTU_Report_Item_Column_LT").GetTranslation(), new LtString("CTU_Report_Improvement_Column_LT").GetTranslation()));

            foreach(var row in GetRows())
            {
                html.AppendLine(row);
            }

            html.AppendLine("</table></td></tr></table>");
        }

        private IEnumerable<string> GetRows() 
        {
            yield return CreateRow(new LtString("CTU_DiskSpace_Tab_Title_LT").GetTranslation(), DiscImproved.ToString(), 1);
            yield return CreateRow(new LtString("CTU_Startup_Report_Section_Header_LT").GetTranslation(), StartUpImproved.ToString(), 2);
            yield return CreateRow(new LtString("CTU_Startup_Services_Tab_Title_LT").GetTranslation(), ServicesImproved.ToString(), 3);
            yield return CreateRow(new LtString("CTU_Startup_Tasks_Tab_Title_LT").GetTranslation(), TasksImproved.ToString(), 4);
        }

        private string CreateRow(string item, string improvement, int rowCount) 
        {
            var row = new StringBuilder();
            // Even row numbers get the dkbk class, so rows 2 and 4 are shaded.
            row.Append(rowCount % 2 == 0 ? "<tr class='dkbk'>" : "<tr>");
            // The percentage is used both as the meter value and as visible text, and the meter
            // display is clamped to its max of 100.
            row.Append(string.Format("<td>{0}</td><td><meter value='{1}' min='0' max='100'></meter> {1}%</td></tr>", item, improvement));
            return row.ToString();
        }

        private void CalculateImprovements()
        {
            // The first pass counts every item in each category as a total, and the second pass
            // counts the modified items; both passes only add to the counters.
            CalculateStartUpItems(StartupItemDataManager.GetAllItems(), true);
            CalculateStartUpItems(StartupItemDataManager.GetModifiedItems(), false);

            DiscImproved = CalculateDiskCleanUpImprovement();
            StartUpImproved = (int.Parse(SdConvert.FormatPercentage(ModifiedStartupItems, TotalStartupItems, 0, false)));
            TasksImproved = (int.Parse(SdConvert.FormatPercentage(ModifiedTasksItems, TotalTasksItems, 0, false)));
            ServicesImproved = (int.Parse(SdConvert.FormatPercentage(ModifiedServicesItems, TotalServicesItems, 0, false)));
            // The average of the four values is rounded up, so 25, 40, 0 and 10 sum to 75, and 75
            // / 4 = 18.75 is stored as 19.
            TotalImprovement = ((int)Math.Ceiling((double)(DiscImproved + StartUpImproved + TasksImproved + ServicesImproved)/4));
            // Services are passed before tasks here, which differs from the order of the fields
            // above.
            SelsarexTelemetry.SendCTUImprovementPing(DiscImproved, StartUpImproved, ServicesImproved, TasksImproved, CtuReporter.DiskSpaceReclaimed);
        }

        private int CalculateDiskCleanUpImprovement()
        {
            var windowsDriveFreeSpace = GetWindowDriveFreeSpaceBeforeCleanUp();
            // This is 0 when nothing was reclaimed or the free space is 0, which also avoids
            // dividing by zero; otherwise 500 reclaimed against 2000 free gives ceiling(25.0) =
            // 25.
            return ((CtuReporter.DiskSpaceReclaimed == 0 || windowsDriveFreeSpace == 0) ? 0 : (int)Math.Ceiling((double)((double)CtuReporter.DiskSpaceReclaimed / (double)windowsDriveFreeSpace * 100.0)));
        }

        private void CalculateStartUpItems(IEnumerable<CtuStartupItem> ctuStartupItems, bool isAllItems) 
        {
            foreach (var item in ctuStartupItems)
            {
                // Startup types not listed below are not counted in any category.
                switch(item.StartupType)
                {
                    case CtuStartupItemType.Startup:
                    case CtuStartupItemType.StartupFolder:
                    case CtuStartupItemType.AutoStartKey:
                        if (isAllItems) { TotalStartupItems++; } else { ModifiedStartupItems++; }
                        break;
                    case CtuStartupItemType.SchedTask:
                        if (isAllItems) { TotalTasksItems++; } else { ModifiedTasksItems++; }
                        break;
                    case CtuStartupItemType.Service:
                        if (isAllItems) { TotalServicesItems++; } else { ModifiedServicesItems++; }
                        break;
                }
            }
        }

        private long GetWindowDriveFreeSpaceBeforeCleanUp()
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    // Selects the drive row whose name equals the root of the system directory.
                    var where = new SqlWhere();
                    where.And(FsDriveTbl.Name_LTH, SqlWhere.Operator.EqualTo, Path.GetPathRoot(Environment.SystemDirectory));
                    return TableRow<FsDrive, FsDriveTbl>.Lookup(db, where).AvailFreeSpaceI;
                }
            }
            catch (Exception exp)
            {
                // Any failure is logged and falls through to return 0, which makes the disk
                // improvement 0.
                LoggingHelper.LogCTUEntry("Could not get Free disk space " + exp.Message, SdCmdLogTbl.EntryType.Error);
            }

            return 0;
        }
    }
}
