/*
 * HTML variant of ScGroupPolicy: it supplies the progress title, the GPReport.htm name and the
 * "/h" parameter, which is marked as a file parameter.
 */
using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
	public class ScGroupPolicyHtml : ScGroupPolicy
	{
		protected override string ProgressTitle
		{
			get { return "GetGroupPolicyHTML_LT"; }
		}

		protected override string OutputFilename
		{
			get { return "GPReport.htm"; }
		}

		protected override string CmdParameter
		{
            get { return "/h"; }
		}

		protected override bool IsFileCmdParameter
		{
            get { return true; }
		}

		public ScGroupPolicyHtml()
			:
			base(OutputOption.Html)
		{
		}

        /// <summary>
        /// Validity depends only on the output file, which must exist and be longer than 2 bytes;
        /// the result string is ignored.
        /// </summary>
        protected override bool IsValidOutput(string result) {
            if (!File.Exists(OutputFile))
                return false;

            System.IO.FileInfo fi = new System.IO.FileInfo(OutputFile);

            if (fi.Length <= 2)
                return false;

		    return true;
        }
	}
}
