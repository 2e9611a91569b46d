/*
 * XML variant of ScGroupPolicy: it supplies the GPReport.xml name and the "/x" parameter, which is
 * marked as a file parameter.
 */
using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
	public class ScGroupPolicyXml : ScGroupPolicy
	{
		protected override string ProgressTitle
		{
			get { return "GetGroupPolicyXML_LT"; }
		}

		protected override string OutputFilename
		{
			get { return "GPReport.xml"; }
		}

		protected override string CmdParameter
		{
            get { return "/x"; }
		}

		protected override bool IsFileCmdParameter
		{
            get { return true; }
		}

		public ScGroupPolicyXml()
			:
			base(OutputOption.Xml)
		{
		}

		protected override bool IsValidOutput(string result)
		{
			// File may be empty if there are no Group Policies to list
			return (result != null);
		}
	}
}
