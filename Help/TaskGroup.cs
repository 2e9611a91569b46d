/*
 * Counts a group's pending tasks so that a caller can wait for all of them. TaskThreadPool.Enqueue
 * calls Increment, and a worker calls Decrement after each task ends, even one that failed. The
 * event is reset when the count leaves zero and set when it returns to zero. IsCanceled is read by
 * Task.DoTask so that remaining tasks are skipped.
 */
using System;
using System.Threading;

namespace Alvovio.Help
{
  public class TaskGroup : IDisposable
  {
    long _Count;
    readonly ManualResetEvent _WaitForTaskGroup;

    bool _IsCanceled;

    readonly Object _WaitForTaskGroupLock = new Object();
    readonly ReaderWriterLock _RwlIsCanceled = new ReaderWriterLock();

    public bool IsCanceled
    {
      get
      {
        _RwlIsCanceled.AcquireReaderLock( Timeout.Infinite );

        try
        {
          return _IsCanceled;
        }
        finally
        {
          _RwlIsCanceled.ReleaseReaderLock();
        }
      }

      set
      {
        _RwlIsCanceled.AcquireWriterLock( Timeout.Infinite );

        try
        {
          _IsCanceled = value;
        }
        finally
        {
          _RwlIsCanceled.ReleaseWriterLock();
        }
      }
    }

    public TaskGroup()
    {
      _WaitForTaskGroup = new ManualResetEvent( false );
    }

    public void Dispose()
    {
      Dispose( true );

      GC.SuppressFinalize( this );
    }

    protected virtual void Dispose( bool disposing )
    {
      if( false == disposing )
      {
        return;
      }

      if( null != _WaitForTaskGroup )
      {
        _WaitForTaskGroup.Close();
      }
    }

    internal void Increment()
    {
      lock( _WaitForTaskGroupLock )
      {
        // The post-increment resets only on the 0 to 1 step.
        if( 0 == _Count++ )
        {
          _WaitForTaskGroup.Reset();
        }
      }
    }

    internal void Decrement()
    {
      lock( _WaitForTaskGroupLock )
      {
        // The event is set only when the count drops from 1 to 0.
        if( 0 == ( --_Count ) )
        {
          _WaitForTaskGroup.Set();
        }
      }
    }

    public TaskGroup Wait()
    {
      // The count is checked before waiting, so a new group with no tasks returns at once even
      // though its event was never set.
      while( Interlocked.Read( ref _Count ) > 0 )
      {
        _WaitForTaskGroup.WaitOne();
      }

      return this;
    }
  }
}
