/*
 * Text variant of ScGroupPolicy: its "/Z" parameter is not a file parameter, so the command's
 * returned text is itself saved as GPReport.txt.
 */
using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
	public class ScGroupPolicyTxt : ScGroupPolicy
	{
		protected override string ProgressTitle
		{
			get { return "GetGroupPolicyText_LT"; }
		}

		protected override string OutputFilename
		{
			get { return "GPReport.txt"; }
		}

		protected override string CmdParameter
		{
            get { return "/Z"; }
		}

		protected override bool IsFileCmdParameter
		{
            get { return false; }
		}

		public ScGroupPolicyTxt()
			:
			base(OutputOption.Text)
		{
		}

		protected override bool IsValidOutput(string result)
		{
			// If result is null then the script didn't return valid data
			if (result == null)
			{
                return false;
			}

			// Writes to the private temp directory, replacing any earlier GPReport.txt, and does
			// so only when a result was returned.
			using (StreamWriter sw = new StreamWriter(Path.Combine(App.Current.PrivateTempDir, OutputFilename)))
			{
				sw.Write(result);
			}
			return true;
		}
	}
}
