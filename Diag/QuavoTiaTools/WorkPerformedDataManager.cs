/*
 * Persists work-performed events and agent tasks as rows in the user data file, and reads them
 * back. A constructed instance subscribes to the event publisher, and each event it receives is
 * turned into an AgentTask on a thread-pool thread. Every background save takes the shared lock,
 * gets an id from GetNextId and then saves, all while holding the lock. The loaders build one
 * shared field list and turn the result rows into AgentTask objects. Disposing the instance, or
 * finalizing it, unsubscribes it from the publisher.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;
using Globals = Alvovio.Help.Globals;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    class WorkPerformedDataManager : WorkPerformedEventSubscriber, IDisposable
    {
        #region public functions

        // Serialises id lookup and saving so concurrent saves do not take the same id.
        private static readonly object taskIdLock = new object();

        public WorkPerformedDataManager()
        {
            //Subscribe to work performed events for data persistance
            WorkPerformedEventPublisher.Subscribe(this);
        }

        /// <summary>
        /// Enqueue work items to save tasks into data file
        /// </summary>
        public static void BeginUpdateTasks(IEnumerable<AgentTask> tasks)
        {
            // The lambda captures the caller's sequence, so it is enumerated later on a pool
            // thread, not at call time.
            ThreadPool.QueueUserWorkItem((System.Object state) =>
            {
                lock (taskIdLock)
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    foreach (AgentTask t in tasks)
                    {
                        // Only tasks without a positive id get a new one; tasks that already have
                        // one are saved with their current id.
                        if (t.TaskId <= 0)
                        {
                            t.TaskId = GetNextId();
                        }

                        t.Save(db);
                    }
                }
            });            
        }

        /// <summary>
        /// Load all tasks from data file
        /// </summary>
        public static IEnumerable<AgentTask> LoadAllTasks()
        {
            // The query runs lazily. The database is opened only when the caller starts
            // enumerating, and it is closed when enumeration finishes or is disposed.
            return LoadTasks(CreateTaskQuery());
        }

        /// <summary>
        /// Load all unuploaded tasks from data file
        /// </summary>
        public static IEnumerable<AgentTask> LoadTasksForUpload()
        {
            using (Sql sql = CreateTaskQuery())
            {
                sql.Where.And(AgentTaskTbl.IsUploaded, SqlWhere.Operator.Equal, false);
                // Copying into a List runs the iterator fully while the Sql is still inside its
                // using block, so the caller gets finished objects.
                return new List<AgentTask>(LoadTasks(sql));
            }
        }

        /// <summary>
        /// Run the query and read the agent tasks from its rows
        /// </summary>
        private static IEnumerable<AgentTask> LoadTasks(Sql sql)
        {
            // This is an iterator, so the connection stays open across yields until enumeration
            // ends.
            using (Db db = Globals.UserSdb.Current.OpenDb())
            {
                sql.Db = db;

                DataTable dataTable = null;
                try
                {
                    // A DbException is logged with its message and the sequence then ends with no
                    // items, so callers cannot tell a failed query from an empty table.
                    dataTable = sql.ExecuteRows();
                }
                catch (DbException ex)
                {
                    LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                    yield break;
                }

                if (dataTable != null)
                {
                    foreach (DataRow r in dataTable.Rows)
                    {
                        // The column names read here must match the fields added in
                        // CreateTaskQuery.
                        AgentTask task = new AgentTask
                        {
                            TaskId = Convert.ToInt32(r["TaskId"]),
                            Name = r["TaskName"].ToString(),
                            Output = r["TaskOutput"].ToString(),
                            Status = (Tables.TaskStatus)r["TaskStatus"],
                            IsUploaded = (bool)r["IsUploaded"],
                            CreatedOn = (DateTime)r["CreatedOn"],
                            ModifiedOn = (DateTime)r["ModifiedOn"]
                        };

                        yield return task;
                    }
                }
            }
        }

        /// <summary>
        /// Query for agent tasks
        /// </summary>
        private static Sql CreateTaskQuery()
        {
            // The query is created with no Db; LoadTasks attaches the open connection before
            // running it.
            Sql sql = new Sql(null, AgentTaskTbl.ToString());
            sql.AddFields(new Field[] 
            { 
                AgentTaskTbl.TaskId, 
                AgentTaskTbl.TaskName, 
                AgentTaskTbl.TaskOutput, 
                AgentTaskTbl.TaskStatus, 
                AgentTaskTbl.IsUploaded,
                AgentTaskTbl.CreatedOn,
                AgentTaskTbl.ModifiedOn 
            });
            return sql;
        }
        #endregion

        #region WorkPerformedEventSubscriber Members

        /// <summary>
        /// Start a work background thread to save tasks into the data file
        /// </summary>
        public void OnWorkPerformedEvent(Object Sender, WorkPerformedEventArgs e)
        {
            BeginSaveTask(e);
        }

        #endregion

        #region private functions

        /// <summary>
        /// Start a work background thread to save the work done event into a data file
        /// </summary>
        private static void BeginSaveTask(WorkPerformedEventArgs e)
        {
            ThreadPool.QueueUserWorkItem((System.Object state) =>
            {
                //Process outputs
                StringBuilder outputText = new StringBuilder();
                // Each output becomes one line, so the stored text ends with a line break whenever
                // there is at least one output.
                foreach (LtString o in e.Outputs)
                {
                    outputText.AppendLine(o.Text);
                }

                //Initialize AgentTask object
                AgentTask task = new AgentTask
                {
                    Name = e.Title.ToString(),
                    Output = outputText.ToString(),
                    CreatedOn = DateTime.UtcNow,
                    ModifiedOn = DateTime.UtcNow
                };

                //Determine task status
                switch (e.Result)
                { 
                    // Results other than these three leave Status unassigned by this switch.
                    case AutofixResult.Type.SUCCESS:
                        task.Status = Tables.TaskStatus.Success;
                        break;
                    case AutofixResult.Type.MIXED:
                        task.Status = Tables.TaskStatus.Warning;
                        break;
                    case AutofixResult.Type.FAILURE:
                        task.Status = Tables.TaskStatus.Failure;
                        break;
                }

                //Save task to data file
                lock (taskIdLock)
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    // A new task always gets a fresh id, taken inside the same lock as the save.
                    task.TaskId = GetNextId();
                    task.Save(db);
                }
            }, null);            
        }

        /// <summary>
        /// Returns the lowest id above the unbroken run that starts at 1, so gaps left by missing
        /// rows are reused. The method relies on the ascending order set by AddOrderBy.
        /// </summary>
        private static long GetNextId()
        {
            using (Db db = Globals.UserSdb.Current.OpenDb())
            {
                DataTable dataTable = null;

                using (Sql sql = new Sql(db, AgentTaskTbl.ToString()))
                {
                    sql.AddField(AgentTaskTbl.TaskId);
                    sql.AddOrderBy(AgentTaskTbl.TaskId);
                    dataTable = sql.ExecuteRows();
                }

                // If the table is empty, numbering starts at 1.
                if (dataTable.Rows.Count == 0)
                {
                    return 1;
                } 

                long curId = 0;
                foreach (DataRow r in dataTable.Rows)
                {                              
                    long dbId = (long)r["TaskId"];
                    // A jump of more than one marks a gap. For ids 1, 2, 4: curId becomes 1, then
                    // 2, then 4 - 2 = 2 > 1 breaks, and the result is 3. For ids 2, 3 the first
                    // row already breaks (2 - 0 = 2), and the result is 1.
                    if (dbId - curId > 1)
                    {
                        break;
                    }

                    curId = dbId;
                }

                // With no gap, the result is the highest id plus one; ids 1, 2, 3 give 4.
                return curId + 1;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Prevents unsubscribing more than once when Dispose is called repeatedly, or when it is
        /// followed by finalization.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // The unsubscribe runs on both the disposing and the finalizer paths, because the
                // subscription is the only resource held here.
                WorkPerformedEventPublisher.UnSubscribe(this);
                this.disposedValue = true;
            }
        }

        ~WorkPerformedDataManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Unsubscribing has already happened, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
