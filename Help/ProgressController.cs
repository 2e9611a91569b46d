using System.ComponentModel;

namespace Alvovio.Help
{
	/// <summary>
	/// The state of one progress bar as a ProgressMessage carries it; texts are LTIDs, translated
	/// by the page that shows them (Message is shown as it is).
	/// </summary>
	public class ProgressData
	{
		public ProgressModeType Mode { get; set; }
		public string OperationLTID { get; set; }
		public string MessageLTID { get; set; }
		public string Message { get; set; }
		public string ProgressLTID { get; set; }
		public long? Position { get; set; }
		public long? Range { get; set; }
	}

	/// <summary>
	/// The user state of a progress report: which bar (ProgressBarId) and its state.
	/// </summary>
	public class ProgressMessage
	{
		public string BarId { get; set; }
		public ProgressData Data { get; set; }
	}

	/// <summary>
	/// Drives one progress bar (barId) by reporting ProgressMessages through a BackgroundWorker;
	/// a worker that does not report progress gets none.
	/// </summary>
	public class ProgressController
	{
		readonly BackgroundWorker _Bw;
		readonly string _BarId;
		readonly ProgressData _Data = new ProgressData();
		int _UpdateStep = 1;

		public ProgressController(BackgroundWorker bw, string barId)
		{
			_Bw = bw;
			_BarId = barId;
		}

		public string OperationLTID { get { return _Data.OperationLTID; } set { _Data.OperationLTID = value; Report(); } }
		public string MessageLTID { set { _Data.MessageLTID = value; _Data.Message = null; Report(); } }
		public string Message { set { _Data.Message = value; _Data.MessageLTID = null; Report(); } }
		public string ProgressLTID { set { _Data.ProgressLTID = value; Report(); } }
		public long Range { set { _Data.Range = value; Report(); } }
		public long Value { set { _Data.Position = value; Report(); } }

		public void Reset(ProgressModeType mode, string operation, long range, int update_step = 1)
		{
			_Data.Mode = mode;
			_Data.OperationLTID = operation;
			_Data.MessageLTID = _Data.Message = _Data.ProgressLTID = null;
			_Data.Position = 0;
			_Data.Range = range;
			_UpdateStep = update_step < 1 ? 1 : update_step;
			Report();
		}

		public void Increment()
		{
			_Data.Position = (_Data.Position ?? 0) + 1;
			// Only every update_step-th increment is reported.
			if (_Data.Position % _UpdateStep == 0)
				Report();
		}

		public void Increment(string message, bool translate = true)
		{
			_Data.MessageLTID = translate ? message : null;
			_Data.Message = translate ? null : message;
			Increment();
		}

		public void IncrementOperation(string operation)
		{
			_Data.OperationLTID = operation;
			Increment();
		}

		void Report()
		{
			if (_Bw == null || !_Bw.WorkerReportsProgress)
				return;
			long range = _Data.Range ?? 0;
			int percent = range > 0 ? (int)(100 * (_Data.Position ?? 0) / range) : 0;
			var data = new ProgressData {
				Mode = _Data.Mode, OperationLTID = _Data.OperationLTID, MessageLTID = _Data.MessageLTID, Message = _Data.Message,
				ProgressLTID = _Data.ProgressLTID, Position = _Data.Position, Range = _Data.Range,
			};
			_Bw.ReportProgress(percent > 100 ? 100 : percent, new ProgressMessage { BarId = _BarId, Data = data });
		}
	}
}
