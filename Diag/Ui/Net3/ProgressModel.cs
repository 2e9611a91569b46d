/*
 * Holds a progress bar's operation, message, position, range and indeterminate flag, each raising
 * a change notification when set; Update copies in what a scan's progress message carries.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A progress bar's state for binding, updated from the ProgressMessages of a scan.
    /// </summary>
    public class ProgressModel : NotifyPropertyChanged
    {
        private string _Operation;
        private string _Message;
        private long _Position;
        private long _Range;
        /// <summary>
        /// Starts indeterminate until a message with a range arrives.
        /// </summary>
        private bool _IsIndeterminate = true;

        public string Operation
        {
            get { return _Operation; }
            set { _Operation = value; OnPropertyChanged("Operation"); }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; OnPropertyChanged("Message"); }
        }

        public long Position
        {
            get { return _Position; }
            set { _Position = value; OnPropertyChanged("Position"); }
        }

        public long Range
        {
            get { return _Range; }
            set { _Range = value; OnPropertyChanged("Range"); }
        }

        public bool IsIndeterminate
        {
            get { return _IsIndeterminate; }
            set { _IsIndeterminate = value; OnPropertyChanged("IsIndeterminate"); }
        }

        public void Update(ProgressMessage pm)
        {
            var data = pm.Data;
            // A message without data leaves every property unchanged.
            if (data == null)
                return;
            if (data.OperationLTID != null)
                Operation = data.OperationLTID;
            // Message is always replaced: the literal text wins, else the translated text id, else
            // null, so a message with neither clears the old text.
            Message = data.Message ?? (data.MessageLTID == null ? null : ((LtString)data.MessageLTID).Translate());
            if (data.Range.HasValue)
                Range = data.Range.Value;
            if (data.Position.HasValue)
                Position = data.Position.Value;
            // A spinner mode or a missing range makes the bar indeterminate; for example Range
            // 200, Position 50 and no spinner give a determinate bar.
            IsIndeterminate = data.Mode == ProgressModeType.Spinner || !data.Range.HasValue;
        }
    }
}
