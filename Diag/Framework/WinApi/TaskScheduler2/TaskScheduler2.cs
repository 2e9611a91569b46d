/*
 * Wraps the Task Scheduler 2.0 scripting object behind small interfaces, so callers can connect,
 * walk folders and tasks, and inspect task actions without a type library. GetInstance creates the
 * object by ProgID and wraps it in TaskService. Each wrapper keeps its raw COM object in a dynamic
 * field and builds the next wrapper as properties and enumerations are read. Connect must be
 * called on the service before GetFolder, as the scripting object requires. Folder, task and
 * action lists are lazy iterators, so their COM calls run only when a caller enumerates them.
 */
namespace Alvovio.Diag.Framework.WinApi.TaskScheduler2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Task Scheduler 2.0 (Vista and later) through its scripting object "Schedule.Service",
    /// reached by late binding so that only the members used here are named.
    /// </summary>
    public static class TaskScheduler2
    {
        public static ITaskService GetInstance()
        {
            // The true flag makes an unregistered ProgID throw, for example on a system without
            // Task Scheduler 2.0.
            return new TaskService(Activator.CreateInstance(Type.GetTypeFromProgID("Schedule.Service", true)));
        }
    }

    /// <summary>Kind of task action (TASK_ACTION_TYPE).</summary>
    public enum TaskActionType
    {
        /// <summary>
        /// These are the numbers that an action's Type returns. The Actions getter casts that
        /// number directly, so an unlisted value still converts.
        /// </summary>
        Execution = 0,
        ComHandler = 5,
        SendEmail = 6,
        ShowMessage = 7,
    }

    public interface ITaskService
    {
        /// <summary>
        /// The parameters are typed object because the scripting method takes VARIANTs; each is
        /// passed straight through to the COM Connect call.
        /// </summary>
        void Connect(object serverName, object user, object domain, object password);
        ITaskFolder GetFolder(string path);
    }

    public interface ITaskFolder
    {
        string Path { get; }
        IEnumerable<ITaskFolder> GetFolders(int flags);
        IEnumerable<IRegisteredTask> GetTasks(int flags);
    }

    public interface IRegisteredTask
    {
        string Name { get; }
        string Path { get; }
        bool Enabled { get; }
        ITaskDefinition Definition { get; }
    }

    public interface ITaskDefinition
    {
        IEnumerable<IAction> Actions { get; }
    }

    public interface IAction
    {
        TaskActionType Type { get; }
    }

    /// <summary>An action that starts a program.</summary>
    public interface IExecAction : IAction
    {
        string Path { get; }
    }

    class TaskService : ITaskService
    {
        /// <summary>
        /// Member access on this field is resolved at run time by name through IDispatch, so a
        /// misspelt member fails only when it is reached.
        /// </summary>
        readonly dynamic _Com;
        internal TaskService(object com) { _Com = com; }
        public void Connect(object serverName, object user, object domain, object password) { _Com.Connect(serverName, user, domain, password); }
        public ITaskFolder GetFolder(string path) { return new TaskFolder(_Com.GetFolder(path)); }
    }

    class TaskFolder : ITaskFolder
    {
        readonly dynamic _Com;
        internal TaskFolder(object com) { _Com = com; }
        public string Path { get { return _Com.Path; } }

        public IEnumerable<ITaskFolder> GetFolders(int flags)
        {
            // The COM GetFolders call runs when enumeration starts, not when this method is
            // called.
            foreach (object folder in _Com.GetFolders(flags)) {
                yield return new TaskFolder(folder);
            }
        }

        public IEnumerable<IRegisteredTask> GetTasks(int flags)
        {
            foreach (object task in _Com.GetTasks(flags)) {
                yield return new RegisteredTask(task);
            }
        }
    }

    class RegisteredTask : IRegisteredTask
    {
        readonly dynamic _Com;
        internal RegisteredTask(object com) { _Com = com; }
        public string Name { get { return _Com.Name; } }
        public string Path { get { return _Com.Path; } }
        public bool Enabled { get { return _Com.Enabled; } }
        /// <summary>
        /// Every read builds a new wrapper and fetches the definition from the COM object again.
        /// </summary>
        public ITaskDefinition Definition { get { return new TaskDefinition(_Com.Definition); } }
    }

    class TaskDefinition : ITaskDefinition
    {
        readonly dynamic _Com;
        internal TaskDefinition(object com) { _Com = com; }

        public IEnumerable<IAction> Actions
        {
            get {
                // Only execution actions keep their COM object so that Path can be read later;
                // every other kind keeps just its type.
                foreach (dynamic action in _Com.Actions) {
                    // The late-bound Type arrives as a boxed integer, so it is unboxed to int
                    // before the enum conversion.
                    TaskActionType type = (TaskActionType)(int)action.Type;
                    yield return type == TaskActionType.Execution ? new ExecAction(action, type) : new TaskAction(type);
                }
            }
        }
    }

    class TaskAction : IAction
    {
        internal TaskAction(TaskActionType type) { Type = type; }
        public TaskActionType Type { get; private set; }
    }

    /// <summary>
    /// Inherits the stored type from TaskAction and adds the COM object only to read Path on
    /// demand.
    /// </summary>
    class ExecAction : TaskAction, IExecAction
    {
        readonly dynamic _Com;
        internal ExecAction(object com, TaskActionType type) : base(type) { _Com = com; }
        public string Path { get { return _Com.Path; } }
    }
}
