/*
 * Extends Task<T1> with a second argument. The delegate stored here is the one OnDoTask invokes,
 * and the single-argument delegate of the base stays unset.
 */
using System;

namespace Alvovio.Help
{
  public class Task<T1, T2> : Task<T1>
  {
    readonly Action<T1, T2> _Action;
    protected T2 T2Arg;

    protected Task( TaskGroup taskGroup, T1 t1Arg, T2 t2Arg )
      : base( taskGroup, t1Arg )
    {
      T2Arg = t2Arg;
    }

    public Task( TaskGroup taskGroup, Action<T1, T2> action, T1 t1, T2 t2 )
      : this( taskGroup, t1, t2 )
    {
      _Action = action;
    }

    override protected void OnDoTask()
    {
      _Action( T1Arg, T2Arg );
    }
  }
}
