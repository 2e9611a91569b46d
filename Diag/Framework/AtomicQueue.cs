using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Singly linked node. Next is set after the node has already become the tail.
    /// </summary>
    internal class AtomicQueueNode<T>
    {
        public AtomicQueueNode<T> Next { get; set; }
        public T Value { get; set; }

        public AtomicQueueNode(T value)
        {
            Value = value;
        }
    }
    /// <summary>
    /// Framework responsible for reading from a single queue simultaneously
    /// This class is abstract. A class will need to inherit it in order to use it.
    /// Method "Enqueue" inserts the given object to the queue
    /// Method "Dequeue" enables the inherited class to find the next object in the queue
    /// </summary>
    [TESTED]
    public abstract class AtomicQueue<T>
    {
        /// <summary>
        /// Only Closed is tested by the queue itself; Closing counts as still open.
        /// </summary>
        public enum QueueState { Closed = 0, Closing = 1, Open = 2 }

        private ManualResetEvent _ProcessQueueItems = new ManualResetEvent(false);
        private ManualResetEvent _QueueHasClosed = new ManualResetEvent(false);

        private long _Count = 0;
        private long _QueuesState = (long)QueueState.Open;
        private AtomicQueueNode<T> _Head;
        private AtomicQueueNode<T> _Tail;

        private long _MaxInQueue = 0;
        public long MaxInQueue { get { return Interlocked.Read(ref _MaxInQueue); } }

        protected BackgroundWorker BW { get; private set; }

        protected abstract void DequeueLoopExited(object sender, RunWorkerCompletedEventArgs e);
        protected abstract void DequeueLoop(object sender, DoWorkEventArgs e);

        /// <summary>
        /// The worker starts at once in the constructor, so DequeueLoop can run before a derived
        /// constructor has finished.
        /// </summary>
        protected AtomicQueue()
        {
            BW = new BackgroundWorker();
            BW.RunWorkerCompleted += DequeueLoopHasExited;
            BW.DoWork += DequeueLoop;
            BW.RunWorkerAsync();
        }
        /// <summary>
        /// Enqueue an object to the end of the queue
        /// </summary>
        /// <param name="value"></param>
        public void Enqueue(T value)
        {
            Enqueue(value, QueueState.Open);
        }
        /// <summary>
        /// Enqueue an object to the end of the queue with an optional param to close the queue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="queueState"></param>
        public void Enqueue(T value, QueueState queueState)
        {
            AtomicQueueNode<T> newNode = new AtomicQueueNode<T>(value);
            AtomicQueueNode<T> oldTail;

            // Swapping the tail first orders concurrent producers. The old tail is linked to the
            // new node only afterwards, so for a short time the chain can be broken.
            oldTail = Interlocked.Exchange(ref _Tail, newNode);
            // Sets the head only when the queue was empty, meaning the tail was null.
            if (oldTail != null) oldTail.Next = newNode;
            else Interlocked.Exchange(ref _Head, newNode);
            // Only the transition from zero to one signals the event. The event is manual reset
            // and is never reset here.
            if (Interlocked.Increment(ref _Count) == 1)
                _ProcessQueueItems.Set();
        }
        /// <summary>
        /// Close the queue and wait for it to finish.
        /// </summary>
        public void Exit(bool waitForExit = false)
        {
            // Exit raises the count without adding a node. This wakes a waiting reader so it can
            // see the Closed state.
            Interlocked.Exchange(ref _QueuesState, (long)QueueState.Closed);
            if (Interlocked.Increment(ref _Count) == 1)
                _ProcessQueueItems.Set();
            if (waitForExit)
                _QueueHasClosed.WaitOne();
        }
        /// <summary>
        /// Returning the next object in queue
        /// </summary>
        /// <returns> Return the object (item) in the [Head - 1] or *next* object</returns>
        protected bool Dequeue(ref T value)
        {
            // Wait till Queue has objects
            while (Interlocked.Read(ref _Count) == 0)
            {
                // The state is checked only while the count is zero, so items already queued are
                // still drained after Exit.
                if (Interlocked.Read(ref _QueuesState) == (int)QueueState.Closed)
                {
                    value = default(T);
                    return false;
                } // Queue has closed
                _ProcessQueueItems.WaitOne();
            }

            value = default(T);
            if (_Head != null)
            {
                // Advances the head to the next node. If the queue becomes empty it is null.
                AtomicQueueNode<T> oldHead = _Head;
                AtomicQueueNode<T> next = oldHead.Next;
                if (next == null && Interlocked.CompareExchange(ref _Tail, null, oldHead) == oldHead)
                    Interlocked.CompareExchange(ref _Head, null, oldHead);
                else
                {
                    // A producer has taken the tail; wait for it to link the next node.
                    while ((next = oldHead.Next) == null) Thread.MemoryBarrier();
                    Interlocked.Exchange(ref _Head, next);
                }
                oldHead.Next = null;
                value = oldHead.Value;

                // MaxInQueue records the count left after each removal, not the peak count reached
                // during enqueue.
                var decrement = Interlocked.Decrement(ref _Count);
                // Check for MaxInQueue for informational purposes
                if (decrement > _MaxInQueue)
                    _MaxInQueue = decrement;

                if (decrement != 0) return true;
            }

            // Returns true if the last item was taken while the queue was still open. Returns
            // false once the queue is closed and empty.
            return Interlocked.Read(ref _QueuesState) != (int)QueueState.Closed;
        }
        /// <summary>
        /// The Queue should be closed when it is done reading....no point in going on
        /// </summary>
        /// <param name="queueState"></param>
        protected void Close(QueueState queueState)
        {
            Interlocked.Exchange(ref _QueuesState, (long)queueState);
        }
        /// <summary>
        /// Runs the derived handler before releasing any Exit(true) waiter, so cleanup has finished
        /// before Exit returns.
        /// </summary>
        private void DequeueLoopHasExited(object sender, RunWorkerCompletedEventArgs e)
        {
            DequeueLoopExited(sender, e);
            _QueueHasClosed.Set();
        }
    }
}
