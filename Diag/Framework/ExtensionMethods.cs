/*
 * Helpers shared across the app: enum and display-flag bit tests, searching and in-place sorting
 * of observable collections, and a family of Do overloads that wire delegates onto a
 * BackgroundWorker. Each Do call wraps the work in a DoWork handler and wraps the optional
 * completion and progress callbacks, then RunWorker attaches them and starts the worker at once.
 * The work wrappers that take the worker catch OperationCanceledException, which CheckForCancel
 * throws, and turn it into a cancelled run.
 */
using System;
using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// greatly reduce the need for the extra complexity introduced by 32bit/64bit issues
        /// i.e. Native or Wow64, native or all, or all or Wow64.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool IsSingle(this SystemView view)
        {
            // True only for the two single views; every other SystemView value counts as combined.
            return view == SystemView.Native || view == SystemView.Wow64;
        }

        /// <summary>
        ///  Modern version of Enum.hasFlag() that avoids dead bit for this class
        /// https://stackoverflow.com/questions/7241995/why-does-hasflag-return-true/7243184#7243184
        /// * UI120 would benefit from this when evaluating E:Misconfigurations on OSAMSrv.ServiceFileBitFlag
        /// </summary>
        public static bool HasFlag(this Enum value, Enum flag)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            } // fi

            if (flag == null)
            {
                throw new ArgumentNullException("flag");
            } // fi

            // http://codereview.stackexchange.com/a/35917/61488
            if (value.GetType() != flag.GetType())
            {
                throw new ArgumentException(String.Format("The types of value: {0} and flag: {1} are not Equivalent",
                    value.GetType(), flag.GetType()));
            } // fi

            // Aside: In .NET 4, there is an IsDefined() to check for acceptable enums.
            ulong valleInt;
            try
            {
                // Convert.ToUInt64 throws on a negative underlying value; such a value becomes all
                // bits set, so it then contains every flag.
                valleInt = Convert.ToUInt64(value);
            }
            catch
            {
                valleInt = UInt64.MaxValue;
            }
            ulong flagInt;
            try
            {
                // An unconvertible flag becomes all bits set and matches only a value that also
                // became all bits set.
                flagInt = Convert.ToUInt64(flag);
            }
            catch { flagInt = UInt64.MaxValue; }

            // Every bit of flag must be set in value: value 6 with flag 4 gives 4, true; with flag
            // 5 it gives 4, false. A flag of 0 is always true.
            return (valleInt & flagInt) == flagInt;
        }

        /// <summary> The value converted to T as SdConvert.ChangeType does; defaultValue when it does not convert. </summary>
        public static T ChangeType<T>(this object value, T defaultValue) { return SdConvert.ChangeType(value, defaultValue); }
        public static T ChangeType<T>(this object value) { return SdConvert.ChangeType<T>(value); }

        public static bool Exists<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, Predicate<T> match)
        {
            // Stops at the first match; an empty collection gives false.
            foreach (var item in collection) { if (match(item)) return true; }
            return false;
        }

        /// <summary>
        /// Sorts the collection in place by moving its items, so bound views see moves, not a reset.
        /// </summary>
        public static void Sort<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, Comparison<T> comparison)
        {
            // Sorts a copy, then for each index i finds sorted[i] in the collection and moves it
            // to i, raising one Move notification per out-of-place item. IndexOf inside the loop
            // makes the cost grow with the square of the count.
            var sorted = new System.Collections.Generic.List<T>(collection);
            sorted.Sort(comparison);
            for (int i = 0; i < sorted.Count; i++)
            {
                int old = collection.IndexOf(sorted[i]);
                if (old != i)
                    collection.Move(old, i);
            }
        }

        /// <summary>
        /// True when the display includes a Word document output (in the given context).
        /// </summary>
        public static bool IsWordDoc(this PsDoc.Display display)
        {
            return (display & PsDoc.Display.WordDoc) != 0;
        }

        /// <summary>
        /// The context mask narrows the test: true only when WordDoc is set in both display and
        /// context.
        /// </summary>
        public static bool IsWordDoc(this PsDoc.Display display, PsDoc.Display context)
        {
            return (display & PsDoc.Display.WordDoc & context) != 0;
        }

        public static bool IsFlowDoc(this PsDoc.Display display)
        {
            return (display & PsDoc.Display.FlowDoc) != 0;
        }

        /// <summary>
        /// check for the cancel signal when the job is cancellable by the user
        /// </summary>
        /// <param name="worker"></param>
        public static void CheckForCancel(this BackgroundWorker worker)
        {
            // Work run by a Do overload taking Action<B> or WorkFn should call this; the wrappers
            // there catch the exception and mark the run cancelled.
            if (worker.CancellationPending)
                throw new OperationCanceledException();
        }

        /// <summary>
        /// These two overloads leave WorkerSupportsCancellation as it is and pass the work no
        /// worker reference.
        /// </summary>
        public static void Do<B>(this B worker,
            SdAction work,
            SdAction when_complete = null)
        where B : BackgroundWorker
        {
            RunWorker<B>(worker, Work(work), Completed(when_complete));
        }

        public static void Do<B>(this B worker,
            SdAction work,
            Action<RunWorkerCompletedEventArgs> when_complete)
        where B : BackgroundWorker
        {
            RunWorker<B>(worker, Work(work), Completed(when_complete));
        }

        /// <summary>
        /// Turns cancellation support on and passes the worker to the work so it can poll
        /// CheckForCancel; the same worker is returned for CancelAsync.
        /// </summary>
        public static BackgroundWorker Do<B>(this B worker,
            Action<B> work,
            SdAction when_complete = null,
            Action<ProgressChangedEventArgs> progress = null)
        where B : BackgroundWorker
        {
            worker.WorkerSupportsCancellation = true;
            return RunWorker<B>(worker, Work<B>(work), Completed(when_complete), Progress(progress));
        }

        public static BackgroundWorker Do<B>(this B worker,
            Action<B> work,
            Action<RunWorkerCompletedEventArgs> when_complete,
            Action<ProgressChangedEventArgs> progress = null)
        where B : BackgroundWorker
        {
            worker.WorkerSupportsCancellation = true;
            return RunWorker<B>(worker, Work<B>(work), Completed(when_complete), Progress(progress));
        }

        /// <summary>
        /// The value the work returns is stored in e.Result, read by a completion callback taking
        /// RunWorkerCompletedEventArgs; reading it after a cancelled run throws.
        /// </summary>
        public static B Do<B, T>(this B worker,
            SdBackgroundWorker.WorkFn<B, T> work,
            SdAction when_complete = null,
            Action<ProgressChangedEventArgs> progress = null)
        where B : BackgroundWorker
        {
            worker.WorkerSupportsCancellation = true;
            return RunWorker<B>(worker, Work<B, T>(work), Completed(when_complete), Progress(progress));
        }

        public static B Do<B, T>(this B worker,
            SdBackgroundWorker.WorkFn<B, T> work,
            Action<RunWorkerCompletedEventArgs> when_complete,
            Action<ProgressChangedEventArgs> progress = null)
        where B : BackgroundWorker
        {
            worker.WorkerSupportsCancellation = true;
            return RunWorker<B>(worker, Work<B, T>(work), Completed(when_complete), Progress(progress));
        }

        // -- internal ---------------------------------------

        static DoWorkEventHandler Work(SdAction work)
        {
            // No catch here: an OperationCanceledException thrown by this work reaches the
            // completion handler as e.Error, not as a cancelled run.
            return (s, e) => work();
        }
        static DoWorkEventHandler Work<B>(Action<B> work)
        where B : BackgroundWorker
        {
            return (s, e) =>
            {
                try
                {
                    work(s as B);
                }
                catch (OperationCanceledException)
                {
                    // Setting e.Cancel makes RunWorkerCompleted report Cancelled instead of an
                    // error.
                    e.Cancel = true;
                }
            };
        }
        static DoWorkEventHandler Work<B, T>(SdBackgroundWorker.WorkFn<B, T> work)
        where B : BackgroundWorker
        {
            return (s, e) =>
            {
                try
                {
                    e.Result = work(s as B);
                }
                catch (OperationCanceledException)
                {
                    e.Cancel = true;
                }
            };
        }
        static RunWorkerCompletedEventHandler Completed(SdAction when_complete)
        {
            // A null callback yields a null handler, which RunWorker skips rather than
            // subscribing.
            if (when_complete == null)
                return null;
            return (s, e) => when_complete();
        }
        static RunWorkerCompletedEventHandler Completed(Action<RunWorkerCompletedEventArgs> when_complete)
        {
            if (when_complete == null)
                return null;
            return (s, e) => when_complete(e);
        }
        static ProgressChangedEventHandler Progress(Action<ProgressChangedEventArgs> progress)
        {
            if (progress == null)
                return null;
            return (s, e) => progress(e);
        }

        static B RunWorker<B>(B worker,
            DoWorkEventHandler work,
            RunWorkerCompletedEventHandler completed,
            ProgressChangedEventHandler progress = null)
        where B : BackgroundWorker
        {
            // Handlers are added on each call and never removed, so running Do twice on one worker
            // attaches both sets of handlers.
            worker.DoWork += work;
            if (completed != null)
            {
                worker.RunWorkerCompleted += completed;
            }

            if (progress != null)
            {
                worker.ProgressChanged += progress;
                // Progress reporting is switched on only when a progress callback is given;
                // otherwise ReportProgress on this worker throws unless it was enabled elsewhere.
                worker.WorkerReportsProgress = true;
            }
            worker.RunWorkerAsync();
            return worker;
        }
    }
}
