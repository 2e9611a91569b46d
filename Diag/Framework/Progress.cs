/*
 * Tracks how far a long-running loop has got and reports it through the ProgressUpdated event.
 * Callers reset it with a mode, a total and an optional operation text, then advance it with
 * Increment or IncrementOperation. Each change records which parts changed as UpdateType flags and
 * recomputes Count, Position and a 0..1 fraction. Changes are made under one lock, and the event
 * is raised after that lock is released. It is throttled to every UpdateStep counts plus the final
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    //  This class encapsulates the progress indicator logic.
    //  It keeps the business logic of the help away from the
    //  presentation layer. The rest of the framework should use
    //  this class whenever it needs to report progress.
    //
    //  Usage:
    //  
    //  1. Call Reset(), optionally passing the number of items
    //     in the processed set and an operation to display
    //
    //  2. In a loop, call Increment(), optionally passing a text.
    //     In a compound loop, call IncrementOperation() only 
    //     for the outermost loop
    //

    #region Progress class

    public class Progress : NotifyPropertyChanged
    {
        #region Types

        /// <summary>
        /// Handlers get the instance and the flags changed since the last event that was raised.
        /// </summary>
        public delegate void ProgressUpdatedEventHandler(Progress sender, UpdateType type);

        [Flags]
        public enum UpdateType
        {
            None        = 0,
            Operation   = 1,
            Message     = 2,
            Progress    = 4,
            Range       = 8,
            Mode        = 16,
            /// <summary>
            /// All sets every bit, so a handler testing any flag sees it as changed.
            /// </summary>
            All = -1
        };

        #endregion
        #region Private members

        /// <summary>
        /// Collects change flags between events and goes back to None only when an event is
        /// actually raised. Changes made during throttled cycles are therefore reported with the
        /// next event.
        /// </summary>
        private UpdateType _UpdateType;
        /// <summary>
        /// Monitor locks are reentrant, so the property setters can take this lock again when
        /// Reset, Increment or ClearAll call them while it is held.
        /// </summary>
        private object Mutex = new object();
        private int UpdateStep = 1; // report to UI every UpdateStep cycles

        #endregion
        #region Public properties

        public bool IsDisplayed
        {
            get
            {
                return Operation != null && !string.IsNullOrEmpty(Operation.Text) ||
                       Message   != null && !string.IsNullOrEmpty(Message.Text);
            }
        }

        public Alvovio.Help.ProgressModeType Mode { get; private set; }

        public long Position  { get; private set; }                // where we are in the range of values

        public double PositionFP  { get; private set; }             // current position in the range [0 .. 1] as floating point

        public long Count { get; private set; }                     // current cycle index

        public long?       Total { get; private set; }              // max cycle index (null if unknown)

        #region Operation

        Alvovio.Help.LtStringEx _Operation = new Alvovio.Help.LtStringEx("");

        public Alvovio.Help.LtStringEx Operation
        {
            get
            {
                return _Operation ?? new Alvovio.Help.LtStringEx("");
            }
            private set
            {
                lock (Mutex)
                {
                    _Operation = value;

                    // Each assignment opens a language database and translates the text into the
                    // current UI language before flagging the change.
                    using (DbLang dbLang = Alvovio.Help.Globals.UiSdb.Current.OpenDbLang(TranslationContext.Local))
                    {
                        _Operation.SetTranslation(SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().Iso, dbLang);
                    }
                    _UpdateType |= UpdateType.Operation;
                }
            }
        }

        #endregion
        #region ItemCount

        Alvovio.Help.LtStringEx _ItemCountStr = new Alvovio.Help.LtStringEx("");

        public Alvovio.Help.LtStringEx ItemCountStr
        {
            get
            {
                return _ItemCountStr;
            }
            set
            {
                lock (Mutex)
                {
                    _ItemCountStr = value;

                    using (DbLang dbLang = Alvovio.Help.Globals.UiSdb.Current.OpenDbLang(TranslationContext.Local))
                    {
                        _ItemCountStr.SetTranslation(SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().Iso, dbLang);
                    }
                    _UpdateType |= UpdateType.Progress;
                }
            }

        }

        public string ProgressText
        {
            get
            {
                string result;

                lock (Mutex)
                {
                    // The text template depends on the mode. When none is set, a default key is
                    // assigned through the setter, which also translates it and flags Progress.
                    if (Mode == ProgressModeType.Indefinite)
                    {
                        if (ItemCountStr == null || string.IsNullOrEmpty(ItemCountStr.Text))
                        {
                            ItemCountStr = "ProgressEntries_LT";
                        }

                        // Args are rebuilt on every read, so the text reflects Count at the time
                        // of the call.
                        ItemCountStr.Args = new List<object> 
                        {
                            Count
                        };

                        result = ItemCountStr.Text;
                    }
                    else if (Mode == ProgressModeType.KilobyteProgress)
                    {
                        if (ItemCountStr == null || string.IsNullOrEmpty(ItemCountStr.Text))
                        {
                            ItemCountStr = "ProgressKB_LT";
                        }

                        // Counts are shown in kilobytes by shifting right 10 bits: Count 5000
                        // gives 4 and Total 10240 gives 10. An unknown Total shows as 0.
                        ItemCountStr.Args = new List<object> 
                        {
                            Count >> 10,
                            (Total ?? 0) >> 10,
                        };

                        result = ItemCountStr.Text;
                    }
                    else
                    {
                        if (ItemCountStr == null || string.IsNullOrEmpty(ItemCountStr.Text))
                        {
                            ItemCountStr = "ProgressItems_LT";
                        }

                        ItemCountStr.Args = new List<object> 
                        {
                            Count,
                            (Total ?? 0)
                        };

                        result = ItemCountStr.Text;
                    }
                }

                return result;
            }
        }

        #endregion
        #region Message

        LtString _Message = new LtString("");

        public LtString Message
        {
            get
            {
                return _Message ?? new LtString("");
            }
            internal set
            {
                lock (Mutex)
                {
                    _Message = value;

                    using (DbLang dbLang = Alvovio.Help.Globals.UiSdb.Current.OpenDbLang(TranslationContext.Local))
                    {
                        _Message.SetTranslation(SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().Iso, dbLang);
                    }
                    _UpdateType |= UpdateType.Message;
                }
            }
        }

        #endregion

        #endregion
        #region Events

        public event ProgressUpdatedEventHandler ProgressUpdated;

        #endregion

        #region Reset methods

        /// <summary>
        /// Clears everything, including the operation text, but leaves UpdateStep as it was.
        /// Because ClearAll sets all flags, the event that follows reports every part as changed.
        /// </summary>
        public void Reset(Alvovio.Help.ProgressModeType mode, long? total)
        {
            lock (Mutex)
            {
                ClearAll();

                Mode = mode;
                // A null total stays null, meaning the total is unknown.
                Total = total;
            }

            OnProgressUpdated();
        }

        public void Reset(Alvovio.Help.ProgressModeType mode, Alvovio.Help.LtStringEx operation, long? total, int update_step = 1)
        {
            lock (Mutex)
            {
                ClearAll();

                Mode = mode;
                // Assigned after ClearAll so the new operation text is not wiped.
                Operation = operation;
                Total = total;

                _UpdateType = UpdateType.All;
                // Used as a divisor in OnProgressUpdated, so it is kept at least 1: an update_step
                // of 0 or -5 becomes 1, and every count is reported.
                UpdateStep = Math.Max(update_step, 1);
            }

            // Count is 0 after ClearAll and 0 is a multiple of any step, so this event passes the
            // throttle check whenever a handler is attached.
            OnProgressUpdated();
        }        

        #endregion
        #region Increment methods

        public void Increment()
        {
            IncrementProgress();
        }

        public void Increment(string message, bool translate=true)
        {
            lock (Mutex)
            {
                // With translate, the message goes through the setter, which looks up a
                // translation. Otherwise the raw text is stored and the Message flag is set by
                // hand.
                if (translate)
                {
                    Message = message ?? "";
                }
                else
                {
                    _Message = message ?? "";
                    _UpdateType |= UpdateType.Message;
                }
            }

            IncrementProgress();
        }

        #endregion
        #region Update methods

        public void Update(string message, bool translate = true)
        {
            lock (Mutex)
            {
                if (translate)
                {
                    Message = message ?? "";
                }
                else
                {
                    _Message = message ?? "";
                    _UpdateType |= UpdateType.Message;
                }
            }

            // Only the message changes, so whether an event is raised still depends on the current
            // Count against UpdateStep and Total.
            OnProgressUpdated();
        }

        #endregion
        #region Clear method

        public void Clear()
        {
            lock (Mutex)
            {
                ClearAll();
            }

            OnProgressUpdated();
        } 
        
        private void ClearAll()
        {
            //  All members are cleared in one place
            //
            ItemCountStr = "";
            Operation = "";
            Message = "";
            
            Count = 0;
            // Total becomes 0 here, not null; both Reset overloads then overwrite it with the
            // caller's value.
            Total = 0;
            Position = 0;
            PositionFP = 0;

            // Flagging every part tells handlers to redraw everything on the next event.
            _UpdateType = UpdateType.All;
        }

        #endregion
        #region Event methods

   
        //  These methods are used if you want to set your own Operation, etc.
        //  without using the Reset() method.

        public void UpdateOperation(string operation)
        {
            lock (Mutex)
            {
                Operation = operation ?? "";                
            }

            OnProgressUpdated();
        }

        public void IncrementOperation(string operation)
        {
            lock (Mutex)
            {
                Operation = operation ?? "";                
            }

            IncrementProgress();
        }

        #endregion
        #region Private methods

        public void SetValue(long new_value)
        {
            lock (Mutex)
            {
                // Count and Position are set together, and neither is clamped to Total as
                // IncrementProgress clamps Count.
                Count = Position = new_value;
            }

            DisplayProgress();
        }

        public void SetMaxValue(long new_max_value)
        {
            lock (Mutex)
            {
                Total = new_max_value;
            }

            DisplayProgress();
        }


        private void IncrementProgress()
        {
            lock (Mutex)
            {
                Count++;
                Position++;

                if (Mode != ProgressModeType.Indefinite)
                {
                    if (Total.HasValue)
                    {
                        // Only Count is clamped: with Total 10 and 12 calls, Count stays at 10
                        // while Position reaches 12. In Indefinite mode Count runs past Total.
                        Count = Math.Min(Count, Total.Value);
                    }
                }
            }

            DisplayProgress();
        }

        private void DisplayProgress()
        {
            lock (Mutex)
            {
                _UpdateType |= UpdateType.Progress;

                switch (Mode)
                {
                    case Alvovio.Help.ProgressModeType.Indefinite:

                        // With no positive Total, or nothing done yet, the fraction is 0.
                        if ((Total ?? 0) <= 0 || Position <= 0)
                        {
                            PositionFP = 0;
                        }
                        else
                        {
                            // Position 1 is treated as 1.1, so the first item already lifts the
                            // fraction slightly above 0.
                            double adjusted_pos = (Position == 1 ? 1.1 : Position);

                            const double numerator   = 1.0;
                            const double denominator = 1.0;
                            // The fraction approaches 1 without reaching it, and Total marks the
                            // halfway point: with Total 100, Position 101 gives 0.5 and Position
                            // 301 gives 0.75.
                            PositionFP = numerator - (denominator / (((adjusted_pos - 1.0) / (Total.Value)) + 1));
                        }
                        break;

                    default:

                        // Plain ratio: Position 25 of Total 100 gives 0.25. An unknown or zero
                        // Total gives 0.
                        PositionFP = ((Total ?? 0) > 0) ? ((double)Position / Total.Value) : 0;
                        break;
                }                
            }

            OnProgressUpdated();
        }

        private void OnProgressUpdated()
        {
            // With no subscribers, nothing is raised and the flags keep accumulating. Otherwise
            // the event fires when Count equals Total (or 1 if Total is unknown) or is a multiple
            // of UpdateStep. With UpdateStep 10 and Total 25 it fires at Counts 0, 10, 20 and 25.
            if (ProgressUpdated != null)
            {
                //  Reporting the progress to UI is costly, so it
                //  is done every UpdateStep cycles and at the end.
                //      
                if ((Count == (Total ?? 1)) || (Count % UpdateStep == 0))
                {
                    try
                    {
                        ProgressUpdated(this, _UpdateType);
                    }
                    catch
                    {
                        // We gotta suppress errors from UI event handling
                        // to make sure that we don't die because of the UI
                        // being closed unexpectedly.
                    }

                    // Flags are cleared only after an event, even one whose handler threw, so the
                    // next event reports just what changed since.
                    _UpdateType = UpdateType.None;
                }
            }
        }

        #endregion
    }

    #endregion
}
