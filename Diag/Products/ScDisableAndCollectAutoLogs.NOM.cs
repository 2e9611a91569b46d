/*
 * Stops the symhelp-selsarex tracing session and then collects the existing log files through the
 * inherited binary-file collection. Tracing is touched only when the Enabled setting's action is
 * not Ignore. In that case the session is flushed, then stopped, and debug logging is disabled and
 * committed, all before base.Run collects. PostCollect adds a view for the collected logs. Run
 * reports Complete whatever base.Run returned.
 */
using System;
using System.IO;
using System.Linq;
using Alvovio.Help;

using DC=Alvovio.Help.DC;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Products
{
	/// <summary>
	/// This command disables Windows Automatic WPP tracing.
	/// This command also collects the current logs in the autologs directory.
	/// </summary>
	public class ScDisableAndCollectAutoLogs : ScBinaryFiles
	{
		override public Status Run()
		{
			var settings = new WindowsAutoLoggingModel() ;
			settings.ReadFromSystem();

			if (settings.RegValue_Enabled.Action != WindowsAutoLoggingModel.ActionType.Ignore)
			{
				// Flush and stop the tracing session so the log files can be collected.
				using( var properties = new Alvovio.Diag.Framework.WinApi.EventTracing.Properties() )
				{
					// Flush comes before Stop so that events still buffered in the session reach
					// the log files before the session ends.
					Alvovio.Diag.Framework.WinApi.EventTracing.ControlTrace( "symhelp-selsarex",
					                                                          properties,
					                                                          Alvovio.Diag.Framework.WinApi.EventTracing.TraceControl.Flush );
					Alvovio.Diag.Framework.WinApi.EventTracing.ControlTrace( "symhelp-selsarex",
					                                                          properties,
					                                                          Alvovio.Diag.Framework.WinApi.EventTracing.TraceControl.Stop );
				}

				// Settings change only after the session has stopped, and the change is committed
				// before collection begins.
				settings.DisableDebug();
				settings.Commit(true);
			}

			base.Run();
			return Status.Complete;
		}
		protected override void PostCollect( DC.IFileInfoCollector collector )
		{
			base.PostCollect(collector);
			// The sub-view is added only when this command belongs to the WppAutoLogs group and at
			// least one item was collected. An empty collection therefore adds no view.
			if( Groups.Contains("Selsarex.WppAutoLogs") && ItemUIDs != null && ItemUIDs.Count > 0 )
			{
				var subView = new ViewBinaryFileList()
				{
					Path = @"\\\CollectedFiles_LT\WppAutoLogs_LT"
				};
				subView.Groups.Add("Selsarex.WppAutoLogs");
				Views.Add(subView);
			}
		}
	}
}
