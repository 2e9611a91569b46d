/*
 * Validates, after a recorded cleanup run, whether items recorded as deleted are really gone. The
 * work runs on a thread-pool thread, so BeginValidate returns at once. Items still on disk are
 * marked Failed and items confirmed gone have their status set to Unknown; all of these are saved
 * back. Rows already Failed are added to the report without being rechecked. One event is
 * published: a failure listing the paths, or a success when nothing failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using System.Text;

namespace Alvovio.Diag.QuavoTiaTools
{
    public static class SelsarexCleanupValidator
    {
        public static void BeginValidate()
        {
            if (SelsarexCleanupDataManager.WasSelsarexCleanupRun())
            {
                // Exceptions thrown inside this callback are not caught here.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    List<SelsarexCleanupItem> failedItems = new List<SelsarexCleanupItem>();
                    List<SelsarexCleanupItem> deletedItems = new List<SelsarexCleanupItem>();

                    foreach (SelsarexCleanupItem item in SelsarexCleanupDataManager.GetDeletedItems())
                    {
                        // The existence check must match the item's type, so a File item whose
                        // path now exists as a directory is not counted as failed.
                        if ((item.Type == SelsarexItemType.Directory && Directory.Exists(item.Path)) || (item.Type == SelsarexItemType.File && File.Exists(item.Path)))
                        {
                            item.Status = SelsarexDeletionStatus.Failed;
                            failedItems.Add(item);
                        }
                        else
                        {
                            // No need to track it anymore since we now know it was succesfully removed.
                            item.Status = SelsarexDeletionStatus.Unknown;
                        }
                        // Every rechecked item is saved back, whether or not it failed, so its new
                        // status persists.
                        deletedItems.Add(item);
                    }

                    foreach (SelsarexCleanupItem item in SelsarexCleanupDataManager.GetNonDeletedItems())
                    {
                        failedItems.Add(item);
                    }

                    if (deletedItems.Count > 0)
                    {
                        // Reporting below goes ahead whatever SaveItems returns.
                        SelsarexCleanupDataManager.SaveItems(deletedItems);
                    }

                    if (failedItems.Count > 0)
                    {
                        // Sort needs SelsarexCleanupItem to be comparable, or it throws.
                        failedItems.Sort();
                        ReportFailures(failedItems);
                    }
                    else
                    {
                        // Also reached when there are no tracked rows at all.
                        var arg = new WorkPerformedEventArgs(new LtString("RemoveSelsarexItem_LT"), new LtString("RemoveSelsarexSucceededText_LT"), AutofixResult.Type.Success);
                        WorkPerformedEventPublisher.SendEvent(null, arg);
                    }
                });
            }
        }

        private static void ReportFailures(IEnumerable<SelsarexCleanupItem> failedItems)
        {
            // The message is the translated heading, then one blank line, then one path per line.
            // For example, two failed paths give four lines.
            StringBuilder sb = new StringBuilder(new LtString("ItemNotDeletedOnReboot_LT").GetTranslation());
            sb.AppendLine();
            sb.AppendLine();
            foreach (SelsarexCleanupItem item in failedItems)
            {
                sb.AppendLine(item.Path);
            }

            var arg = new WorkPerformedEventArgs(new LtString("RemoveSelsarexItem_LT"), new LtString(sb.ToString()), AutofixResult.Type.Failure);
            WorkPerformedEventPublisher.SendEvent(null, arg);
        }
    }
}
