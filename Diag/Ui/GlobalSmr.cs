/*
 * Builds the path of a folder with the same name as SpeFolder under the current user's local
 * application data folder; nothing is created on disk.
 */
using System;
using System.IO;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Path = System.IO.Path;

namespace Alvovio.Diag.Ui
{
	public class GlobalSmr
	{
		public static string GetSpeHistoryFolder()
		{
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			return Path.Combine(folderPath, "Alvovio Power Eraser");
		}

		public const string SpeFolder = "Alvovio Power Eraser";
	}
}
