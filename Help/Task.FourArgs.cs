/*
 * Adds a fourth argument to the arity chain. The protected constructor stores all four arguments
 * through the base constructors, and the public one adds the delegate that OnDoTask calls. A null
 * taskGroup means the task belongs to no group.
 */
using System;

namespace Alvovio.Help
{
  public class Task<T1, T2, T3, T4> : Task<T1, T2, T3>
  {
    readonly Action<T1, T2, T3, T4> _Action;
    protected T4 T4Arg;

    protected Task( TaskGroup taskGroup, T1 t1Arg, T2 t2Arg, T3 t3Arg, T4 t4Arg )
      : base( taskGroup, t1Arg, t2Arg, t3Arg )
    {
      T4Arg = t4Arg;
    }

    public Task( TaskGroup taskGroup, Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4 )
      : this( taskGroup, t1, t2, t3, t4 )
    {
      _Action = action;
    }

    override protected void OnDoTask()
    {
      _Action( T1Arg, T2Arg, T3Arg, T4Arg );
    }
  }
}
