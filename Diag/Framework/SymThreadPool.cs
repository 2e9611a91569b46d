/*
 * Runs work functions on at most n_threads dedicated threads. Begin starts a new thread while
 * under the limit and queues the function otherwise. Each thread runs its function, then keeps
 * taking queued work until the queue is empty or the pool is canceled, and then removes itself
 * from the thread list. Wait joins the list's first thread over and over until the list is empty
 * or the time runs out. Locking _queue guards both the queue and the thread list. Cancel clears
 * pending work and makes Begin refuse new work; running functions get the pool and can check
 * IsCanceled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Diagnostics;

namespace Alvovio.Diag.Framework
{
    public class SymThreadPool
    {
        public delegate void WorkFunction(SymThreadPool pool);

        int _max_threads = 0;
        Queue<WorkFunction> _queue = new Queue<WorkFunction>();
        List<Thread> _threads = new List<Thread>();

        public SymThreadPool(int n_threads) { _max_threads = n_threads; }

        public bool Begin(WorkFunction fn)
        {
            // Returns false only after Cancel. Otherwise the work is started or queued.
            if (IsCanceled) return false;
            Thread thd = null;
            lock (_queue)
            {
                if (_threads.Count < _max_threads)
                {
                    thd = new Thread(_ThreadFn);
                    _threads.Add(thd);
                    // The thread is in the list before it starts. It must take the same lock to
                    // remove itself, which it cannot do until Begin releases the lock.
                    thd.Start(fn);
                }
                else
                {
                    _queue.Enqueue(fn);
                }
            }
            return true;
        }

        /// <summary>
        /// A negative timeout waits without limit. Otherwise one budget covers all joins: with 1000
        /// ms and 600 spent on the first thread, the next join gets 400.
        /// </summary>
        public bool Wait(int dword_ms = -1)
        {
            var sw = new Stopwatch();
            sw.Start();
            Thread thd;
            // The first thread is read again on each pass, because finished threads remove
            // themselves from the list.
            while ((thd = _GetFirstThread()) != null)
            {
                if (dword_ms < 0)
                {
                    thd.Join();
                }
                else
                {
                    // Returns false once the budget is used up, even if threads are still running.
                    var dword = (int)dword_ms - (int)sw.ElapsedMilliseconds;
                    if ((dword <= 0) || !thd.Join(dword)) return false;
                }
            }
            sw.Stop();
            return true;
        }

        public bool IsCanceled { get; private set; }
        public void Cancel() { lock (_queue) { IsCanceled = true; _queue.Clear(); } }

        private void _ThreadFn(object o)
        {
            // The work function arrives as the thread-start object. Anything else throws.
            if (o == null || !o.GetType().Equals(typeof(WorkFunction))) throw new InvalidOperationException();
            var fn = (WorkFunction)o;

            do
            {
                // Exceptions from work are swallowed, so one failure does not stop the thread or
                // lose its queued work.
                try { fn(this); }
                catch { }
                lock (_queue)
                {
                    fn = _GetNextWorkFn();
                    // The thread leaves the list under the same lock that found the queue empty. A
                    // later Begin then sees room and starts a thread, so it never queues work that
                    // no thread will take.
                    if (fn == null)
                    {
                        var self = Thread.CurrentThread.ManagedThreadId;
                        _threads.RemoveAll(t => t.ManagedThreadId == self);
                    }
                }
            }
            while ((fn != null) && !IsCanceled);
            // Handles the cancel exit, where the thread was still listed; there, the function just
            // dequeued is dropped without running. On the normal exit the thread has already left
            // the list, so this removes nothing.
            lock (_queue)
            {
                var tid = Thread.CurrentThread.ManagedThreadId;
                _threads.RemoveAll(t => t.ManagedThreadId == tid);
            }
        }

        private WorkFunction _GetNextWorkFn()
        {
            lock (_queue)
            {
                if (_queue.Count == 0) return null;
                return _queue.Dequeue();
            }
        }

        private Thread _GetFirstThread()
        {
            lock (_queue)
            {
                if (_threads.Count == 0) return null;
                return _threads[0];
            }
        }

    }
}
