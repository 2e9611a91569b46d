/*
 * Opens report files so that their SDB data can be merged into a proactive service's reports.
 * Update tests an opened file against each row of the service's MergeReportsFrom table. On a match
 * it records a replacement op, and otherwise it records a plain file op. OpenMergeSdbFile only
 * opens the file. Both rely on GetReportFile, which returns null for any file that cannot be
 * constructed, opened or copied to temp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	internal class MergeReportFile
	{
		private readonly ProactiveService _ProactiveService;

		internal MergeReportFile(ProactiveService proactiveService)
		{
			_ProactiveService = proactiveService;
		}

		internal void Update(string file, List<SelectReportFiles.MergeOp> ops)
		{
			var reportFile = GetReportFile(file);
			// An unreadable file adds no op at all.
			if (reportFile == null) return;

			var sdb = new SdbFile();
			var kept = false;
			try
			{
				sdb.ReadAsSecondary(reportFile.SdbFileInTemp, file);
				foreach (DataRow row in _ProactiveService.MergeReportsFrom.Rows)
				{
					var identify = row.ItemArray.OfType<PsIdentifySdb>().FirstOrDefault();
					if (identify != null && identify.IsMatch(sdb, false, row))
					{
						var target = row["Path"] as SelectReportsVm.MergeSdbFile;
						if (target != null)
						{
							ops.Add(new SelectReportFiles.MergeOp() { Target = target, Replacement = new SelectReportsVm.MergeSdbFile() { SdbFile = sdb } });
							kept = true;
							return;
						}
					}
				}
			}
			finally
			{
				// Disposes the SdbFile unless a replacement op now holds it, which also covers a
				// read or match that throws.
				if (!kept) ((IDisposable)sdb).Dispose();
			}

			// Reached only when no row matched, so the file is queued with this service instead of
			// replacing a target.
			ops.Add(new SelectReportFiles.MergeOp() { File = file, ProactiveService = _ProactiveService });
		}

		internal static SelectReportsVm.MergeSdbFile OpenMergeSdbFile(string file)
		{
			var reportFile = GetReportFile(file);
			if (reportFile == null) return null;

			var sdb = new SdbFile();
			try
			{
				sdb.ReadAsSecondary(reportFile.SdbFileInTemp, file);
			}
			catch
			{
				((IDisposable)sdb).Dispose();
				throw;
			}
			// The returned object holds the open SdbFile.
			return new SelectReportsVm.MergeSdbFile() { SdbFile = sdb };
		}

		private static ReportFile GetReportFile(string file)
		{
			ReportFile reportFile;
			try { reportFile = new ReportFile(file, true); }
			catch { return null; }

			if (!reportFile.TryOpenFile()) return null;
			if (!reportFile.TryCopySdbToTemp(null, false)) return null;
			return reportFile;
		}
	}
}
