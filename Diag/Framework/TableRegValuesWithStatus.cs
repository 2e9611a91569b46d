/*
 * Extends the registry values table with Status and Message columns ahead of Name, Type and Value.
 * For each value row it runs Script to get a status and a message, then colours the row through
 * ElementStatus. When there is no script or it fails, two empty cells keep the row aligned with
 * the header.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Shows a table containing registry values. The color of the value rows depend on the status of the value.
	/// </summary>
	public class TableRegValuesWithStatus : TableRegValues
	{
		public ElementStatus ElementStatus { get; set; }
		public RegValueStatusScript Script { get; set; }

		public TableRegValuesWithStatus()
		{
			ElementStatus = new ElementStatus();
			ElementStatus.UseStatus = true;
		}

		/// <summary>
		/// The ElementStatus passed in is used as is and is shared by every row, because each value
		/// overwrites its Status. After loading, it holds the status of the last row.
		/// </summary>
		public TableRegValuesWithStatus(StRegKey regKey, List<string> values, ElementStatus elementStatus, RegValueStatusScript script)
			: base(regKey, values)
		{
			ElementStatus = elementStatus;
			Script = script;
		}

		protected override void AddBeforeHeaders(TableRow row)
		{
			Columns.Add(CreateColumn());
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run("Status"))));
			}

			Columns.Add(CreateColumn());
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run("Message"))));
			}
		}

		protected override void AddBeforeValue(TableRow row, StRegValue value)
		{
			if (Script == null)
			{
				AddEmpty(row);
				return;
			}

			try
			{
				string message = string.Empty;
				// Script.Run already turns its own failures into None, so the catch below covers
				// SetColor and cell creation.
				ElementStatus.Status = Script.Run(value, out message);
				ElementStatus.SetColor(row);
				row.Cells.Add(new TableCell(new Paragraph(new Run(ElementStatus.Status.ToString()))));
				Paragraph para = new Paragraph(new Run(message));
				para.TextAlignment = TextAlignment.Left;
				row.Cells.Add(new TableCell(para));
			}
			catch (Exception ex)
			{
				SdMessageBox.Show("Script exception: " + ex.ToString());
				// The error is shown to the user, and empty cells take the place of the status
				// columns.
				AddEmpty(row);
			}
		}

		private void AddEmpty(TableRow row)
		{
			row.Cells.Add(new TableCell(new Paragraph(new Run(string.Empty))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(string.Empty))));
		}
	}
}
