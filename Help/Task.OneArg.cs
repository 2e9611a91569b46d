/*
 * Stores one argument and calls an Action<T1> with it. The protected constructor stores only the
 * argument, so classes with more arguments can supply their own delegate and override OnDoTask.
 */
using System;

namespace Alvovio.Help
{
  public class Task<T1> : Task
  {
    readonly Action<T1> _Action;
    protected T1 T1Arg;

    protected Task( TaskGroup taskGroup, T1 t1Arg ) :
      base( taskGroup )
    {
      this.T1Arg = t1Arg;
    }

    public Task( Action<T1> action, T1 t1Arg ) :
      this( null, action, t1Arg )
    {
    }

    public Task( TaskGroup taskGroup, Action<T1> action, T1 t1Arg ) :
      base( taskGroup )
    {
      _Action = action;
      this.T1Arg = t1Arg;
    }

    override protected void OnDoTask()
    {
      _Action( T1Arg );
    }
  }
}
