/*
 * Defines what a debug UI extension must provide to report, enable and disable debug settings, and
 * holds its view model and debug state, which starts Disabled; MenuButtonArgs carries a
 * sub-command string with an event.
 */
using System;

namespace Alvovio.Diag.Ui
{
	public abstract class DebugUiExt
	{
		public SimpleDebug.StateType DebugState { get; set; }
		public Type UiViewModelType { get; set; }
		public ViewModel UiViewModel { get; protected set; }

		public abstract bool IsAnyDebugEnabled { get; }
		public abstract bool IsAnyDebugEnabledWithReboot { get; }
		public abstract void DisableDebug();
		public abstract void DisableDebugOnly();
		public abstract void EnableDebug();
		public abstract bool DisplayAdvanced();

		public DebugUiExt()
		{
			DebugState = SimpleDebug.StateType.Disabled;
		}
	}

	public class MenuButtonArgs : EventArgs
	{
		public string SubCommand { get; set; }

		public MenuButtonArgs( string subCommand )
		{
			SubCommand = subCommand;
		}
	}
}
