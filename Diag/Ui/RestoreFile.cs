/*
 * Keeps a restore file name and derives a translated title from its underscore-separated parts.
 */
using System.Diagnostics.CodeAnalysis;
using Alvovio.Diag.Framework;
using Alvovio.Help;
namespace Alvovio.Diag.Ui
{
	public class RestoreFile
	{
		public string FileName
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo")]
		public RestoreFile(string fileName)
		{
			this.FileName = fileName;
			SetTitle();
		}

		private void SetTitle()
		{
			string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(this.FileName);
			char[] separator = new char[]
			{
				'_'
			};
			// The name must split into at least eight parts. Parts two to eight fill the format,
			// and the eighth loses its first character. Example: a_b_c_d_e_f_g_Xh gives b to g and
			// h. Fewer parts throw.
			string[] array = fileNameWithoutExtension.Split(separator);

			string text = LtString.Format("RestoreFile_Removed_LT",
				new object[]
				{
					array[1],
					array[2],
					array[3],
					array[4],
					array[5],
					array[6],
					array[7].Remove(0, 1)
				});
			this.Title = text.Translate();
		}
	}
}
