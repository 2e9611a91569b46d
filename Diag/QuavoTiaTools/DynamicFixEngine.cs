using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.QuavoTiaTools
{
	/// <summary>
	/// Executes the steps required to download, execute, and display the result of a fix.
	/// </summary>
	internal class DynamicFixEngine
	{
		private static readonly string DownloadLocation = Alvovio.Help.Settings.ApplicationSettings.Get("DynamicFixDownloadLocation", "https://downloads.example/downloads/premium_services/support/tools/");

		public DynamicFixData FixData { get; set; }

		public bool ExecuteDynamicFix()
		{
			if (!ConfirmFix())
			{
				WorkPerformedEventArgs eventArgs = new WorkPerformedEventArgs(
					Title: FixData.MenuItem,
					Output: "AgentTool_User_Cancelled_LT",
					Result: AutofixResult.Type.Cancel);
				WorkPerformedEventPublisher.SendEvent(null, eventArgs);

				return false;
			}

			// The fix is downloaded only after the user confirms. An empty download path gives -1,
			// or 0 when the return code is inverted.
			int returnCode = Execute(DownloadFix());

			WorkPerformedEventArgs resultEventArgs = new WorkPerformedEventArgs(
					Title: FixData.MenuItem,
					Output: isSuccess(returnCode) ? "AgentTool_User_Success_LT" : "AgentTool_User_Error_LT",
					Result: isSuccess(returnCode) ? AutofixResult.Type.Success : AutofixResult.Type.Failure);
			WorkPerformedEventPublisher.SendEvent(null, resultEventArgs);
			DisplayResult(returnCode);
			return true;
		}

		/// <summary>
		/// Deployment is optional since this could be downloaded from the cloud
		/// or downloaded manually from an associated ISO.
		/// </summary>
		private string DownloadFix()
		{
			// Some executables are stored in sub-directories, so we need to extract just the exe file name - ExceptionalCleanup_LTTool\msertool.exe.
			string fileName = Path.GetFileName(FixData.ExecutableName);

            // Only the file name is kept, so "ExceptionalCleanup_LTTool\msertool.exe" becomes
            // ".../tools/msertool.exe".
            string fileHref = Path.Combine(DownloadLocation, fileName);

            DownloadAndExecute download = new DownloadAndExecute(fileName, fileHref, fileName,
                FixData.CommandArguments, "Alvovio Corporation", false, false, true)
			{
				ExecuteAfterDownload = false
			};
			download.Download();
			return download.DestinationFile;
		}

		private int Execute(string targetFile)
		{

			// With no file there is no process to run. The returned code is chosen so that
			// isSuccess reports failure in either mode.
			if (string.IsNullOrEmpty(targetFile))
			{
                // If there is no target file and the "success/failure" logic is inverted,
                // then that implies we want to proceed forward testing everything. Return 0 to
                // allow the program to perk up.
                if (FixData.IsInverseReturnCode)
                    return 0;

                return -1;
			}

			ProcessWrapper process = new ProcessWrapper(targetFile, FixData.CommandArguments);
			return process.Run();
		}


		/// <summary>
		/// Show an initial prompt to the user and ask for confirmation to download the fix.
		/// </summary>
		/// <returns>True if the fix should be downloaded, otherwise false.</returns>
		private bool ConfirmFix()
		{
			DynamicFixVM vm = CreateViewModel();
			vm.MessageText = FixData.InitialPrompt;

			bool? confirm = vm.ShowDialog();
			// .Value throws if the dialog returns null, so the dialog must always return true or
			// false.
			return confirm.Value;
		}

		private bool isSuccess(int returnCode)
		{
            if (!FixData.IsInverseReturnCode)
                return (returnCode == 0);
            else
                return (returnCode != 0);
		}

		private void DisplayResult(int returnCode)
		{
			DynamicFixVM vm = CreateViewModel();

			vm.MessageText = FixData.SuccessMessage;
			if (!isSuccess(returnCode))
			{
				vm.MessageText = FixData.FailureMessage;
				vm.HyperlinkText = FixData.HyperlinkText;
				vm.HyperlinkTarget = FixData.HyperlinkTarget;
				// A failed fix never offers a restart, whatever the fix data says.
				vm.IsRebootRequired = false;
			}

			vm.IsFixApplied = true;
			bool? reboot = vm.ShowDialog();

			// The dialog result decides whether to restart; like the prompt above, it must not be
			// null.
			if (reboot.Value)
			{
				Reboot();
			}
		}

		private DynamicFixVM CreateViewModel()
        {
            // The as-cast gives null if the factory returns another type, and the next line would
            // then throw.
            DynamicFixVM viewModel = ViewModelFactory.CreateViewModel<DynamicFixVM>(new Dictionary<string, object>()) as DynamicFixVM;
            viewModel.TitleText = FixData.MenuItem;
            viewModel.IsRebootRequired = FixData.IsRebootRequired;
            viewModel.IsFixApplied = false;
            return viewModel;
        }

        private void Reboot()
		{
            // The reboot must be enabled before Shutdown, so that shutting down the app carries
            // out the restart.
            AppUi.Current.EnableReboot(AppUi.RebootType.Custom, true);
            AppUi.Current.Shutdown();
		}
	}
}
