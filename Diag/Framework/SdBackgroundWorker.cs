using System;
using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Each overload creates a fresh BackgroundWorker and forwards to its Do extension.
    /// </summary>
    public static class SdBackgroundWorker
    {
        /// <summary>
        /// The work function receives the worker and returns a value of type T.
        /// </summary>
        public delegate T WorkFn<B, T>(B worker) where B : BackgroundWorker;

        /// <summary>
        /// creates an instance in which to call Do().
        /// </summary>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        public static void Do(SdAction work, SdAction when_complete = null)
        {
            // The worker is neither returned nor disposed here.
            new BackgroundWorker().Do(work, when_complete);
        }

        /// <summary>
        /// creates an instance in which to call Do().
        /// </summary>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        public static void Do(SdAction work, Action<RunWorkerCompletedEventArgs> when_complete)
        {
            // Unlike the other overloads, the worker is disposed as soon as Do returns.
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.Do(work, when_complete);
            }
        }

        /// <summary>
        /// creates an instance in which to call Do().
        /// </summary>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        public static BackgroundWorker Do(Action<BackgroundWorker> work, SdAction when_complete = null, Action<ProgressChangedEventArgs> progress = null)
        {
            // Passing a bare null for when_complete is ambiguous between the SdAction and
            // RunWorkerCompletedEventArgs overloads, so omit it instead.
            return new BackgroundWorker().Do(work, when_complete, progress);
        }

        /// <summary>
        /// creates an instance in which to call Do() now with the onComplete Action.
        /// </summary>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        public static BackgroundWorker Do(Action<BackgroundWorker> work, Action<RunWorkerCompletedEventArgs> when_complete, Action<ProgressChangedEventArgs> progress = null)
        {
            return new BackgroundWorker().Do(work, when_complete, progress);
        }

        /// <summary>
        /// Creates an instance in which to call Do() now with the work and when_complete Func. Worker is sent onCompleted() for its.Result
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        /// <returns></returns>
        public static BackgroundWorker Do<T>(WorkFn<BackgroundWorker, T> work, SdAction when_complete = null, Action<ProgressChangedEventArgs> progress = null)
        {
            return new BackgroundWorker().Do(work, when_complete, progress);
        }

        /// <summary>
        /// Creates an instance in which to call Do() now with the work and when_complete Func. Worker is sent onCompleted() for its.Result
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="work"></param>
        /// <param name="when_complete"></param>
        /// <returns></returns>
        public static BackgroundWorker Do<T>(WorkFn<BackgroundWorker, T> work, Action<RunWorkerCompletedEventArgs> when_complete, Action<ProgressChangedEventArgs> progress = null)
        {
            return new BackgroundWorker().Do(work, when_complete, progress);
        }
    }
}
