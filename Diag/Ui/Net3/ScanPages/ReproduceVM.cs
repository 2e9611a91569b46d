/*
 * Drives the wizard page shown while debug logging is on and the user reproduces the issue. On
 * load it fills the header, step and note texts with localization keys, choosing them by whether
 * the UI is in consumer mode, and reads DEBUGTIMERVALUE from the database. A positive value starts
 * a countdown of that many minutes: a stopwatch measures elapsed time, a one-second dispatcher
 * timer redraws it, and at zero the step is flagged and the dialog advances. TimerCmd pauses and
 * resumes the countdown, and leaving the page stops the timer. Cancel and Exit ask for
 * confirmation and flag the step before advancing, and the page's visibility follows the dialog's
 * debug configuration.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Timer = System.Windows.Threading.DispatcherTimer;
using Alvovio.Help.UI;
using System.IO;
using Path = System.IO.Path;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	[Localize]
	public class ReproduceVM : ScanStepPageVM<Reproduce>
	{
		/// <summary>
		/// Only redraws the countdown and checks for completion; it does not measure time itself.
		/// </summary>
		private readonly Timer timer = new Timer();
		/// <summary>
		/// Holds the elapsed countdown time; pausing stops only this, so Elapsed freezes while the
		/// timer keeps ticking.
		/// </summary>
		private readonly Stopwatch stopWatch = new Stopwatch();
		string _HeaderText;
		public string HeaderText
		{
			get
			{
				return _HeaderText;
			}
			set
			{
				Set("HeaderText", ref _HeaderText, value);
			}
		}

		string _HeaderDescription;
		public string HeaderDescription
		{
			get
			{
				return _HeaderDescription;
			}
			set
			{
				Set("HeaderDescription", ref _HeaderDescription, value);
			}
		}

		string _Step1Text;
		public string Step1Text
		{
			get
			{
				return _Step1Text;
			}
			set
			{
				Set("Step1Text", ref _Step1Text, value);
			}
		}

		string _Step1Description;
		public string Step1Description
		{
			get
			{
				return _Step1Description;
			}
			set
			{
				Set("Step1Description", ref _Step1Description, value);
			}
		}

		string _Step2Text;
		public string Step2Text
		{
			get
			{
				return _Step2Text;
			}
			set
			{
				Set("Step2Text", ref _Step2Text, value);
			}
		}

		string _Step2Description;
		public string Step2Description
		{
			get
			{
				return _Step2Description;
			}
			set
			{
				Set("Step2Description", ref _Step2Description, value);
			}
		}

		string _Step3Text;
		public string Step3Text
		{
			get
			{
				return _Step3Text;
			}
			set
			{
				Set("Step3Text", ref _Step3Text, value);
			}
		}

		string _Step3Description;
		public string Step3Description
		{
			get
			{
				return _Step3Description;
			}
			set
			{
				Set("Step3Description", ref _Step3Description, value);
			}
		}

		string _Step4Text;
		public string Step4Text
		{
			get
			{
				return _Step4Text;
			}
			set
			{
				Set("Step4Text", ref _Step4Text, value);
			}
		}

		string _Step4Description;
		public string Step4Description
		{
			get
			{
				return _Step4Description;
			}
			set
			{
				Set("Step4Description", ref _Step4Description, value);
			}
		}

		string _NoteText;
		public string NoteText
		{
			get
			{
				return _NoteText;
			}
			set
			{
				Set("NoteText", ref _NoteText, value);
			}
		}

		string _NoteDescription;
		public string NoteDescription
		{
			get
			{
				return _NoteDescription;
			}
			set
			{
				Set("NoteDescription", ref _NoteDescription, value);
			}
		}

		string _PauseResumeLabel;
		public string PauseResumeLabel
		{
			get
			{
				return _PauseResumeLabel;
			}
			set
			{
				Set("PauseResumeLabel", ref _PauseResumeLabel, value);
			}
		}

		string _RemaintingTime;
		public string RemaintingTime
		{
			get
			{
				return _RemaintingTime;
			}
			set
			{
				Set("RemaintingTime", ref _RemaintingTime, value);
			}
		}

		bool _IsTimerVisible;
		public bool IsTimerVisible
		{
			get
			{
				return _IsTimerVisible;
			}
			set
			{
				_IsTimerVisible = value;
				OnPropertyChanged("IsTimerVisible");
			}
		}

		/// <summary>
		/// Full countdown length, set once in OnLoaded; the shown value is this minus the
		/// stopwatch's Elapsed.
		/// </summary>
		TimeSpan remainingTime;

		/// <summary>
		/// Minutes read from DEBUGTIMERVALUE; null or zero means no countdown and the timer display
		/// is hidden.
		/// </summary>
		uint? DebugTimerInterval;

		public ICommand TimerCmd
		{
			get
			{
				return new RelayCommand( o =>
					{
						// The label holds a localization key, so it doubles as the pause state:
						// Pause_LT means running. Pausing stops the stopwatch only, and dt_Tick
						// then skips the display update; resuming starts both the stopwatch and
						// the timer.
						if (PauseResumeLabel == "Pause_LT")
						{
							if (stopWatch.IsRunning)
							{
								stopWatch.Stop();
							}
							PauseResumeLabel = "Resume_LT";
						}
						else
						{
							stopWatch.Start();
							timer.Start();
							PauseResumeLabel = "Pause_LT";
						}
					}
				);
			}
		}

		public bool IsConsumer
		{
			get
			{
				return UiProperties.Current.UiProductDisplayMode == Help.ProductBrand.Consumer;
			}
		}

	/// <summary>
	/// Recomputed when HeaderDescription changes; OnLoaded sets a non-empty description only after
	/// a reboot for debug.
	/// </summary>
	[DependsOn("HeaderDescription")]
		public bool IsHeaderDescriptionVisible
		{
			get
			{
				return !string.IsNullOrEmpty(HeaderDescription);
			}
		}

		Alvovio.Diag.Tables.SdRptTbl.StatusType _HeaderStatus;
		public Alvovio.Diag.Tables.SdRptTbl.StatusType HeaderStatus
		{
			get
			{
				return _HeaderStatus;
			}
			set
			{
				_HeaderStatus = value;
				OnPropertyChanged("HeaderStatus");
			}
		}

		protected override void OnLoaded()
		{
			HeaderStatus = Alvovio.Diag.Tables.SdRptTbl.StatusType.Info;
			HeaderText = "DebugLoggingEnabled_LT";
			// Consumer mode uses the SelsarexConsumer keys for four steps; other modes fill two
			// steps and leave steps 3 and 4 and the note description empty.
			Step1Text = (IsConsumer) ? "SelsarexConsumerStep1Text_LT" : "ReproduceYourIssue_LT";
			Step1Description = (IsConsumer) ? "SelsarexConsumerStep1Description_LT" : "DebugLogsAreNowBeingGenerated_LT";
			Step2Text = (IsConsumer) ? "SelsarexConsumerStep2Text_LT" : LtString.Format("DebugClickButton_LT", "Next_LT");
			Step2Description = (IsConsumer) ? "SelsarexConsumerStep2Description_LT" : LtString.Format("WillRestorePriorDebugSettings_LT", UiNames.ThisApp);
			Step3Text = (IsConsumer) ? "SelsarexConsumerStep3Text_LT" : string.Empty;
			Step3Description = (IsConsumer) ? "SelsarexConsumerStep3Description_LT" : string.Empty;
			Step4Text = (IsConsumer) ? LtString.Format("SelsarexConsumerStep4Text_LT", "Next_LT") : string.Empty;
			Step4Description = (IsConsumer) ? LtString.Format("SelsarexConsumerStep4Description_LT", "Next_LT") : string.Empty;
			NoteText = "NoteText_LT";
			NoteDescription = (IsConsumer) ? LtString.Format("SelsarexConsumerNoteDescription_LT", "Next_LT") : string.Empty;

			if (ScanDialog.IsRebootedForDebug)
			{
				HeaderDescription = "DebugRestartedForDebug_LT";
			}
			else
			{
				HeaderDescription = "";
			}

			PauseResumeLabel = "Pause_LT";
			// Reports a system shutdown that happens while this page is up; the handler removes
			// itself, and OnClosed removes it too.
			SystemEvents.SessionEnding += SystemEvents_SessionEnding;

			using (Db db = App.Current.Sdb.OpenDb())
			{
				// A missing variable yields the null default, which leaves the countdown off.
				DebugTimerInterval = DbVar.Get<uint?>(db, "DEBUGTIMERVALUE", default(uint?));
			}
			if (DebugTimerInterval.HasValue && DebugTimerInterval.Value > 0)
			{
				// Example: a stored 5 gives 00:05:00, and 90 gives 01:30:00 because TimeSpan
				// carries surplus minutes into hours.
				remainingTime = new TimeSpan(0, int.Parse(DebugTimerInterval.Value.ToString()), 0);

				IsTimerVisible = true;
				timer.Tick += new EventHandler(dt_Tick);
				// Elapsed time comes from the stopwatch, not from counting ticks, so a late tick
				// only delays the redraw.
				timer.Interval = new TimeSpan(0, 0, 0, 1);//1 sec
				stopWatch.Start();
				timer.Start();
			}
			else
			{
				IsTimerVisible = false;
			}
		}

		void dt_Tick(object sender, EventArgs e)
		{
			TimeSpan currentTime = stopWatch.Elapsed;
			// Completion tests the Hours, Minutes and Seconds parts of the difference: with 5
			// minutes and 4:59.4 elapsed, 0.6 s remain, all three parts are 0, and the step
			// completes; once elapsed passes the total, the parts go negative and the test still
			// holds.
			if ((remainingTime - currentTime).Hours <= 0 && (remainingTime - currentTime).Minutes <= 0 && (remainingTime - currentTime).Seconds <= 0)
			{
				// Set before MoveNext so the flag is already on the step when the dialog advances.
				_Step.IsTimerCompleted = true;
				ScanDialog.MoveNext();
			}

			if (stopWatch.IsRunning)
			{
				// Formats the difference as hh:mm:ss; while paused the label keeps its last value.
				RemaintingTime = string.Format("{0:00}:{1:00}:{2:00}", (remainingTime - currentTime).Hours, (remainingTime - currentTime).Minutes, (remainingTime - currentTime).Seconds);
			}
		}

		void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			// Removed before anything else, so a repeated SessionEnding sends no second ping; only
			// a shutdown sends one, a logoff does not.
			SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
			if (e.Reason == SessionEndReasons.SystemShutdown)
			{
				SelsarexTelemetry.SendUiPing(UiActivityType.DiagShuttingDownDebugOn.ToString());
			}
		}

		// This is here to cancel the debug timer before the next scan page starts.
		public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType)
		{
			timer.Stop();
			timer.IsEnabled = false;
			// Reset also zeroes Elapsed, so a later start counts from the full interval again.
			stopWatch.Reset();
			return base.ConfirmNavigateFrom(buttonType);
		}

		public override bool ConfirmCancel()
		{
			// Always returns false; the page handles cancelling itself and moves on only if the
			// user confirms.
			ConfirmCancel(false);
			return false;
		}

		public override bool ConfirmExit()
		{
			ConfirmCancel(true);
			return false;
		}

		void ConfirmCancel(bool exiting)
		{
			// The message box returns the key of the chosen button. On Yes, IsCanceling hides the
			// page through IsVisible and IsExiting records whether Exit rather than Cancel started
			// it; on No nothing changes.
			if (LtMessageBox.Show("DebugCancelWarning_LT", UiNames.ThisApp, "Yes_LT", "No_LT") ==
				"Yes_LT")
			{
				_Step.IsCanceling = true;
				_Step.IsExiting = exiting;
				ScanDialog.MoveNext();
			}
		}

		public override bool IsBackAllowed
		{
			get
			{
				return false;
			}
		}

		ReproduceStep _Step;
		public ReproduceVM(ReproduceStep step)
			: base(step)
		{
			this._Step = step;
			// Kept until OnClosed, so IsVisible is re-raised whenever the dialog's debug
			// configuration changes.
			ScanDialog.PropertyChanged += ScanDialog_PropertyChanged;
		}

		protected override void OnClosed()
		{
			ScanDialog.PropertyChanged -= ScanDialog_PropertyChanged;
			SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
		}

		void ScanDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only this property feeds IsVisible, so other dialog changes are ignored.
			if (e.PropertyName == "IsDebugConfigured")
			{
				OnPropertyChanged("IsVisible");
			}
		}

		public override bool IsVisible
		{
			get
			{
				// Also false after a confirmed cancel, once IsCanceling is set.
				return ScanDialog.IsDebugConfigured && !_Step.IsCanceling;
			}
		}
		public override bool IsRebootShown
		{
			// True only in consumer mode.
			get { return (IsConsumer) ? true : false; }
		}
	}
}
