/*
 * Gathers the machine's scheduled tasks that launch a program and turns each into a startup item
 * with its enabled state, target file, publisher and description. Scan chooses between the Task
 * Scheduler 1.0 interfaces (Windows major version 5 or lower) and the 2.0 interfaces. It collects
 * every item, saves the list, and only then yields display wrappers. Because Scan is an iterator,
 * none of this runs until the caller starts enumerating. Progress events are raised only on the
 * 2.0 path, once per task folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework.WinApi.TaskScheduler1;
using TaskStatus = Alvovio.Diag.Framework.WinApi.TaskScheduler1.TaskStatus;
using Alvovio.Diag.Framework.WinApi.TaskScheduler2;
using Alvovio.Diag.Tables;
using System.Collections;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class TaskStartupItemScanner : IStartupItemScanner
    {
        public IEnumerable<CtuStartupDisplayItem> Scan()
        {
            List<CtuStartupItem> items = new List<CtuStartupItem>();
            // Major version 5 or lower goes to the 1.0 enumeration, which has no folders and
            // reports no progress.
            if (AgentScripts.GetWindowsMajorVersion() > 5)
            {
                items.AddRange(GetTaskStartupItems());
            }
            else
            {
                items.AddRange(GetTaskStartupItemsXP());
            }
            // Saving comes after AddRange has fully enumerated the lazy sources, so the saved list
            // is complete before the first display item is yielded.
            StartupItemDataManager.SaveItems(items);

            foreach (var x in items)
            {
                yield return new CtuStartupDisplayItem(x);
            }
        }

        public event EventHandler<ProgressEventArgs> ScanProgressUpdated;

        void OnScanProgressUpdated(int currentPercentage)
        {
            if (ScanProgressUpdated != null)
            {
                // Only 100 is reported as the finish state, so the last folder must produce
                // exactly 100; every other value counts as still scanning.
                ProgressEventArgs.Progress currentProgress = (currentPercentage == 100 ? ProgressEventArgs.Progress.StartupScanFinish : ProgressEventArgs.Progress.StartupScanning);
                ScanProgressUpdated(this, new ProgressEventArgs(currentProgress, currentPercentage));
            }
        }

        /// <summary>
        /// GetTaskStartupItems XP
        /// </summary>
        IEnumerable<CtuStartupItem> GetTaskStartupItemsXP()
        {
            CtuStartupItem item = null;
            // The 1.0 interfaces give no path, so each item's path is built as this folder joined
            // with the task name.
            string windowsTasksFolder = Environment.ExpandEnvironmentVariables("%systemroot%\\Tasks");

            ITaskScheduler tasksScheduler = TaskScheduler.GetInstance();
            IEnumWorkItems enumWorkItems = tasksScheduler.Enum();

            // Tasks are fetched one at a time, so each call's buffer holds at most one name
            // pointer.
            const uint count = 1;

            // Enumeration stops when Next returns anything other than zero or fetches fewer than
            // one name, which is how the end of the list shows up.
            while (enumWorkItems.Next(count, out IntPtr pItems, out uint fetched) == 0 && fetched == count)
            {
                try
                {
                    // pItems points to an array of string pointers. Reading its first element
                    // gives the pointer to the task name.
                    string taskName = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pItems));

                    ITask task = tasksScheduler.Activate(taskName, ref TaskScheduler.IID_ITask);
                    // Tasks with no application name have nothing to describe and are skipped.
                    if (String.IsNullOrEmpty(task.ApplicationName))
                        continue;

                    item = new CtuStartupItem()
                    {
                        ProgramName = taskName,
                        CurrentStatus = task.Status == TaskStatus.SCHED_S_TASK_DISABLED ? CtuStartupItemStatus.Disabled : CtuStartupItemStatus.Enabled,
                        InitialStatus = task.Status == TaskStatus.SCHED_S_TASK_DISABLED ? CtuStartupItemStatus.Disabled : CtuStartupItemStatus.Enabled,
                        StartupType = CtuStartupItemType.Scheduled_Task,
                        FileName = task.ApplicationName,
                        Path = Path.Combine(windowsTasksFolder, taskName),
                        IsError = false,
                        ErrorMessage = string.Empty,
                        CreatedOn = DateTime.UtcNow,
                        ModifiedOn = DateTime.UtcNow
                    };
                    item.Publisher = CtuHelper.GetPublisher(CtuHelper.GetFilePath(item.FileName));
                    item.ProgramDescription = CtuHelper.GetFileDescription(CtuHelper.GetFilePath(item.FileName));
                    Marshal.FreeCoTaskMem(pItems);
                }
                catch (Exception ex)
                {
                    // A task that fails to load or describe is logged and left out, so one bad
                    // task does not stop the scan.
                    LoggingHelper.LogCTUEntry(ex.Message, SdCmdLogTbl.EntryType.User);
                    continue;
                }
                // This is reached only when the try block finished without continuing, so item is
                // always the one just built.
                yield return item;
            }
        }
        /// <summary>
        /// GetTaskStartupItems
        /// </summary>
        IEnumerable<CtuStartupItem> GetTaskStartupItems()
        {
            var allFolders = GetScheduledTaskFolders();
            // Progress is counted in folders, not tasks. With 3 folders the reports are 33, 66 and
            // 100.
            int foldersCount = allFolders.Count, currentFolder = 0;
            CtuStartupItem item = null;
            foreach (var folder in allFolders)
            {
                foreach (IRegisteredTask regTask in folder.GetTasks(0))
                {
                    string appName;
                    try
                    {
                        appName = GetTargetFile(regTask);
                        // Tasks without an executable action are not startup programs and are
                        // skipped.
                        if (string.IsNullOrEmpty(appName)) { continue; }

                        item = new CtuStartupItem()
                        {
                            ProgramName = regTask.Name,
                            CurrentStatus = regTask.Enabled ? CtuStartupItemStatus.Enabled : CtuStartupItemStatus.Disabled,
                            InitialStatus = regTask.Enabled ? CtuStartupItemStatus.Enabled : CtuStartupItemStatus.Disabled,
                            StartupType = CtuStartupItemType.Scheduled_Task,
                            FileName = appName,
                            Path = regTask.Path,
                            IsError = false,
                            ErrorMessage = string.Empty,
                            CreatedOn = DateTime.UtcNow,
                            ModifiedOn = DateTime.UtcNow
                        };
                        item.Publisher = CtuHelper.GetPublisher(CtuHelper.GetFilePath(item.FileName));
                        item.ProgramDescription = CtuHelper.GetFileDescription(CtuHelper.GetFilePath(item.FileName));
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogCTUEntry(ex.Message, SdCmdLogTbl.EntryType.User);
                        continue;
                    }
                    yield return item;
                }
                // Integer truncation after dividing as doubles: 1/3 gives 33.33, reported as 33.
                // The last folder gives 1.0, reported as exactly 100.
                OnScanProgressUpdated(((int)(((double)++currentFolder / foldersCount) * 100)));
            }
        }

        /// <summary>
        /// Returns the path of the first execution action, or an empty string when the task has
        /// none, for example when it only sends mail or shows a message.
        /// </summary>
        static string GetTargetFile(IRegisteredTask task)
        {
            foreach (IAction action in task.Definition.Actions)
            {
                if (action.Type == TaskActionType.Execution)
                {
                    return ((IExecAction)action).Path;
                }
            }
            return string.Empty;
        }

        static ICollection<ITaskFolder> GetScheduledTaskFolders()
        {
            ITaskService tServ = TaskScheduler2.GetInstance();
            // With all arguments null, Connect uses the local machine and the current user's
            // credentials.
            tServ.Connect(null, null, null, null);
            // The folders are copied into a list so that GetTaskStartupItems can know the folder
            // count before any progress is reported.
            return new List<ITaskFolder>(EnumerateFolders(tServ.GetFolder("\\")));
        }

        /// <summary>
        /// Yields the folder tree depth-first, with children before their parent, so the root
        /// folder comes last.
        /// </summary>
        static IEnumerable<ITaskFolder> EnumerateFolders(ITaskFolder folder)
        {
            // A folder matching either prefix is dropped together with its whole subtree, because
            // the recursion stops here. The root path does not match, so it is always included.
            if (folder.Path.StartsWith("\\Microsoft") || folder.Path.StartsWith("\\Selsarex"))
                yield break;
            foreach (ITaskFolder childFolder in folder.GetFolders(0))
                foreach (var child in EnumerateFolders(childFolder))
                    yield return child;

            yield return folder;
        }
    }
}
