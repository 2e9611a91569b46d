/*
 * Exposes the Task Scheduler 1.0 COM API through early-bound interfaces. GetInstance creates the
 * scheduler object by class id. From it, Enum returns an enumerator whose Next hands back blocks
 * of unmanaged task names, and Activate opens a named task as ITask when given IID_ITask. The
 * ITask declaration lists the IScheduledWorkItem methods first because ITask inherits them. Every
 * member must stay in slot order, since COM calls are dispatched by position.
 */
namespace Alvovio.Diag.Framework.WinApi.TaskScheduler1
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Task Scheduler 1.0 (mstask, Windows XP/2003): the tasks in %SystemRoot%\Tasks.
    /// </summary>
    public static class TaskScheduler
    {
        /// <summary>
        /// GetInstance uses this class id; its true flag makes a missing registration throw instead
        /// of returning null.
        /// </summary>
        static Guid CLSID_CTaskScheduler = new Guid("148BD52A-A2AB-11CE-B11F-00AA00530503");

        /// <summary>IID of ITask, for ITaskScheduler.Activate.</summary>
        public static Guid IID_ITask = new Guid("148BD524-A2AB-11CE-B11F-00AA00530503");

        /// <summary>
        /// Each call creates a new scheduler object. The cast throws if the object does not support
        /// ITaskScheduler.
        /// </summary>
        public static ITaskScheduler GetInstance()
        {
            return (ITaskScheduler)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_CTaskScheduler, true));
        }
    }

    /// <summary>Task states (SCHED_S_* status codes).</summary>
    public enum TaskStatus
    {
        /// <summary>
        /// The values are the success codes that GetStatus returns, and Status casts the raw code
        /// straight to this enum. An unlisted code still converts and shows up as a plain number.
        /// </summary>
        SCHED_S_TASK_READY = 0x00041300,
        SCHED_S_TASK_RUNNING = 0x00041301,
        SCHED_S_TASK_DISABLED = 0x00041302,
        SCHED_S_TASK_HAS_NOT_RUN = 0x00041303,
        SCHED_S_TASK_NOT_SCHEDULED = 0x00041305,
        SCHED_S_TASK_TERMINATED = 0x00041306,
        SCHED_S_TASK_NO_MORE_RUNS = 0x00041307,
    }

    // mstask.h interfaces; methods in vtable order up to the last one called here.

    [ComImport, Guid("148BD527-A2AB-11CE-B11F-00AA00530503"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskScheduler
    {
        void SetTargetComputer([MarshalAs(UnmanagedType.LPWStr)] string computer);
        [return: MarshalAs(UnmanagedType.LPWStr)] string GetTargetComputer();
        IEnumWorkItems Enum();
        /// <summary>
        /// IidParameterIndex = 1 tells the marshaller that riid names the interface of the returned
        /// pointer, so callers pass IID_ITask by reference to get an ITask back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown, IidParameterIndex = 1)]
        ITask Activate([MarshalAs(UnmanagedType.LPWStr)] string name, ref Guid riid);
    }

    /// <summary>
    /// Next is PreserveSig, so S_FALSE (fewer than celt names fetched) comes back as an int instead
    /// of an exception. The caller must free each name and the array with CoTaskMemFree.
    /// </summary>
    [ComImport, Guid("148BD528-A2AB-11CE-B11F-00AA00530503"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumWorkItems
    {
        /// <summary>rgpwszNames: a CoTaskMem array of CoTaskMem task names.</summary>
        [PreserveSig] int Next(uint celt, out IntPtr rgpwszNames, out uint pceltFetched);
    }

    [ComImport, Guid("148BD524-A2AB-11CE-B11F-00AA00530503"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITask
    {
        // IScheduledWorkItem
        void CreateTrigger(out ushort newTrigger, out IntPtr trigger);
        /// <summary>
        /// The methods from here through GetMostRecentRunTime fill the IScheduledWorkItem slots in
        /// order. Their IntPtr time arguments point to SYSTEMTIME buffers that the caller supplies.
        /// </summary>
        void DeleteTrigger(ushort trigger);
        ushort GetTriggerCount();
        IntPtr GetTrigger(ushort trigger);
        [return: MarshalAs(UnmanagedType.LPWStr)] string GetTriggerString(ushort trigger);
        /// <summary>
        /// count goes in as the most run times wanted and comes back as the number found. times
        /// receives a CoTaskMem array that the caller frees.
        /// </summary>
        void GetRunTimes(IntPtr begin, IntPtr end, ref ushort count, out IntPtr times);
        void GetNextRunTime(IntPtr time);
        void SetIdleWait(ushort idleMinutes, ushort deadlineMinutes);
        void GetIdleWait(out ushort idleMinutes, out ushort deadlineMinutes);
        void Run();
        void Terminate();
        void EditWorkItem(IntPtr hParent, uint reserved);
        void GetMostRecentRunTime(IntPtr time);
        /// <summary>GetStatus.</summary>
        TaskStatus Status { get; }
        // ITask's own methods follow IScheduledWorkItem's remaining ones.
        uint GetExitCode();
        void SetComment([MarshalAs(UnmanagedType.LPWStr)] string comment);
        [return: MarshalAs(UnmanagedType.LPWStr)] string GetComment();
        void SetCreator([MarshalAs(UnmanagedType.LPWStr)] string creator);
        [return: MarshalAs(UnmanagedType.LPWStr)] string GetCreator();
        void SetWorkItemData(ushort count, IntPtr data);
        void GetWorkItemData(out ushort count, out IntPtr data);
        void SetErrorRetryCount(ushort count);
        ushort GetErrorRetryCount();
        void SetErrorRetryInterval(ushort interval);
        ushort GetErrorRetryInterval();
        void SetFlags(uint flags);
        uint GetFlags();
        void SetAccountInformation([MarshalAs(UnmanagedType.LPWStr)] string account, [MarshalAs(UnmanagedType.LPWStr)] string password);
        [return: MarshalAs(UnmanagedType.LPWStr)] string GetAccountInformation();
        /// <summary>
        /// SetApplicationName is the first method that belongs to ITask itself rather than
        /// IScheduledWorkItem.
        /// </summary>
        void SetApplicationName([MarshalAs(UnmanagedType.LPWStr)] string application);
        /// <summary>GetApplicationName.</summary>
        string ApplicationName { [return: MarshalAs(UnmanagedType.LPWStr)] get; }
    }
}
