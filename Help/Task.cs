/*
 * Wraps an Action that DoTask runs unless the task's group has been canceled. Subclasses override
 * OnDoTask to call delegates that take stored arguments.
 */
using System;

namespace Alvovio.Help
{
  public class Task
  {
    readonly Action _Action;

    public TaskGroup TaskGroup
    { get; private set; }

    protected Task( TaskGroup taskGroup )
    {
      TaskGroup = taskGroup;
    }

    public Task( TaskGroup taskGroup, Action action )
      : this( taskGroup )
    {
      _Action = action;
    }

    public Task( Action action )
      : this( null, action )
    {
    }

    public void DoTask()
    {
      // Cancellation is checked when the task runs, not when it is queued, so queued tasks are
      // skipped after a cancel.
      if( null == TaskGroup || false == TaskGroup.IsCanceled )
      {
        OnDoTask();
      }
    }

    virtual protected void OnDoTask()
    {
      _Action();
    }
  }
}
