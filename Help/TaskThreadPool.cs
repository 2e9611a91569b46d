/*
 * Runs queued tasks on a fixed set of background threads, each of which loops in ProcessTasks.
 * Enqueue adds a task under _QueueLock and wakes one waiting worker when fewer threads are busy
 * than MaxThreads. Idle workers block on the _WaitingForTasks monitor. Exceptions thrown by a task
 * are swallowed so the worker keeps running. The task group is still decremented, so
 * TaskGroup.Wait is released.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
  public class TaskThreadPool
  {
    int _MaxThreads;
    long _ThreadsInUse;
    long _MaxThreadsInUse;

    int MaxThreads
    {
      get
      {
        _RwlThreadList.AcquireReaderLock( Timeout.Infinite );

        try
        {
          return _MaxThreads;
        }
        finally
        {
          _RwlThreadList.ReleaseReaderLock();
        }
      }
    }

    public long MaxThreadsInUse
    {
      get
      {
        return Interlocked.Read( ref _MaxThreadsInUse );
      }
    }

    readonly ReaderWriterLock _RwlThreadList = new ReaderWriterLock();
    readonly List<Thread> _Threads = new List<Thread>();
    readonly Queue<Task> _Queue = new Queue<Task>();

    readonly Object _QueueLock = new Object();
    readonly Object _WaitingForTasks = new Object();

    /// <summary>
    /// A multiplier of 0 is treated as 1; for example, 4 processors with multiplier 2 start 8
    /// threads.
    /// </summary>
    public TaskThreadPool( int procMultiplier )
    {
      if( 0 == procMultiplier )
      {
        procMultiplier = 1;
      }

      AddThreads( Environment.ProcessorCount * procMultiplier );
    }

    public void Enqueue( Task task )
    {
      lock( _QueueLock )
      {
        if( null != task.TaskGroup )
        {
          task.TaskGroup.Increment();
        }

        _Queue.Enqueue( task );
      }

      // When every thread is busy, no pulse is sent, because each worker checks the queue again
      // before it waits.
      if( Interlocked.Read( ref _ThreadsInUse ) < MaxThreads )
      {
        lock( _WaitingForTasks )
        {
          Monitor.Pulse( _WaitingForTasks );
        }
      }
    }

    public void AddThreads( int count )
    {
      _RwlThreadList.AcquireWriterLock( Timeout.Infinite );

      try
      {
        _MaxThreads += count;

        for( int i = 0; i < count; i++ )
        {
          Thread thread = new Thread( new ThreadStart( ProcessTasks ) );
          // Background threads do not keep the process alive.
          thread.IsBackground = true;
          thread.Start();

          _Threads.Add( thread );
        }
      }
      finally
      {
        _RwlThreadList.ReleaseWriterLock();
      }
    }

    void ProcessTasks()
    {
      while( true )
      {
        Task task = null;

        lock( _QueueLock )
        {
          if( _Queue.Count > 0 )
          {
            task = _Queue.Dequeue();
          }
        }

        if( null != task )
        {
          try
          {
            long threadsInUse = Interlocked.Increment( ref _ThreadsInUse );
            // Records the highest number of busy threads, which MaxThreadsInUse reports.
            if( threadsInUse > _MaxThreadsInUse )
            {
              Interlocked.Exchange( ref _MaxThreadsInUse, threadsInUse );
            }
            task.DoTask();
          }
          catch( Exception )
          {
          }
          finally
          {
            Interlocked.Decrement( ref _ThreadsInUse );

            if( null != task.TaskGroup )
            {
               task.TaskGroup.Decrement();
            }
          }
        }
        else
        {
          // _WaitingForTasks is held while the queue is checked again. Enqueue must take that lock
          // to pulse, which it can do only once this thread is inside Monitor.Wait, so a pulse is
          // never lost.
          lock( _WaitingForTasks )
          {
            lock( _QueueLock )
            {
              if( _Queue.Count > 0 )
              {
                // Leaves both locks and loops back to dequeue.
                continue;
              }
            }

            Monitor.Wait( _WaitingForTasks );
          }
        }
      }
    }
  }
}
