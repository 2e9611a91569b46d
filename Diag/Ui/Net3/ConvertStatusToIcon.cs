/*
 * Maps a report status to the pack URI string of its icon image. The one-argument overload passes
 * Size32 as the size, and a status with no case of its own gets an empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
	public class ConvertStatusToIcon
	{
		public static string Convert(SdRptTbl.StatusType status)
		{
			return Convert(status, IconSize.Size32);
		}

		public static string Convert(SdRptTbl.StatusType status, IconSize size)
		{
			switch (status)
			{
				case SdRptTbl.StatusType.Error:
					return "/Alvovio;component/Images/Error48.png";

				case SdRptTbl.StatusType.Warning:
					return "/Alvovio;component/Images/Warning48.png";

				case SdRptTbl.StatusType.Unknown:
					return  "/Alvovio;component/Images/Unknown48.png";

				case SdRptTbl.StatusType.Ok:
					return "/Alvovio;component/Images/Ok48.png";

				case SdRptTbl.StatusType.Information:
					return "/Alvovio;component/Images/Information48.png";

				// Callers must handle an empty string here, because no exception is thrown for
				// other values.
				default:
					return String.Empty;
			}
		}
	}
}
