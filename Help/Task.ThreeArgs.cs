/*
 * Extends Task<T1, T2> with a third argument. The base constructors fill T1Arg and T2Arg, and
 * OnDoTask passes all three to the stored three-argument delegate.
 */
using System;

namespace Alvovio.Help
{
  public class Task<T1, T2, T3> : Task<T1, T2>
  {
    readonly Action<T1, T2, T3> _Action;
    protected T3 T3Arg;

    protected Task( TaskGroup taskGroup, T1 t1Arg, T2 t2Arg, T3 t3Arg )
      : base( taskGroup, t1Arg, t2Arg )
    {
      T3Arg = t3Arg;
    }

    public Task( TaskGroup taskGroup, Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3 )
      : this( taskGroup, t1, t2, t3 )
    {
      _Action = action;
    }

    override protected void OnDoTask()
    {
      _Action( T1Arg, T2Arg, T3Arg );
    }
  }
}
