/*
 * Defines the stored detail of a report: an empty base type shared with PsRptInfo, and RptInfo.
 * RptInfo copies the text, article links and autofix data from a Reporter and can append those
 * links to a CSV file.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using System.IO;
using System.Text;

namespace Alvovio.Diag.Framework
{
	public abstract class RptInfoBase
	{
		protected RptInfoBase()
		{
		}
	}

	public class RptInfo : RptInfoBase
	{
		public string Overview { get; set; }
		public string Problem { get; set; }
		public string Solution { get; set; }
		public string AutofixId { get; set; }
		public string AutofixDll { get; set; }
		public List<RptKb> RptKbList { get; set; }
		public bool IsUsingTestResults { get; set; } 
		public string FullReportPageName { get; set; }

		public RptInfo()
		{
		}

		/// <summary>
		/// The autofix fields are filled only when the reporter implements IReporterWithAutofix and
		/// reports CanFix. Solution is always set to empty.
		/// </summary>
		public RptInfo(Reporter reporter)
		{
			RptKbList = reporter.RptKbList;
			Overview = reporter.Overview;
			Problem  = reporter.Problem;
			Solution = string.Empty;
			FullReportPageName = reporter.FullReportPageName;
			var fixAble = reporter as IReporterWithAutofix;
			if (fixAble != null && fixAble.CanFix)
			{
				AutofixId = fixAble.AutofixId;
				AutofixDll = fixAble.AutofixDll;
			}
		    // This is true exactly when the reporter's plain test list is empty.
		    IsUsingTestResults = reporter.RptTestList.Count == 0;
		}

		/// <summary>
		/// Appends one fully quoted CSV row per article. Each row holds the product, or the
		/// source's function name when there is no product, then the error value, the URL and the
		/// destination URL.
		/// </summary>
		internal void LogKbs(string file)
		{
			using (var sw = new StreamWriter(file, true, System.Text.Encoding.UTF8))
			{
				var wtr = new CSVWriter(sw, true) { AreAllFieldsQuoted = true };

				foreach (var rptKb in RptKbList)
				{
					var strError = string.Empty;
					// The error value comes from the first '&'-separated part of the URL that
					// starts with "error". Example: "a=1&error=42" gives "42", while a part like
					// "error=a=b" leaves it empty. The search stops at that first part either way.
					var fields = rptKb.Url.Split('&');
					foreach (var field in fields)
					{
						if (field.StartsWith("error"))
						{
							var kv = field.Split('=');
							if (kv.Length != 2)
							{
								break;
							}
							strError = kv[1];
							break;
						}
					}

					var row = new List<string>
					              {
					              	string.IsNullOrEmpty(rptKb.ProductShortName) ? rptKb.Source.FunctionName : rptKb.ProductShortName,
									strError,
					              	rptKb.Url,
					              	rptKb.DestUrl
					              };
					wtr.WriteRow(row);
				}
			}
		}
	}
}
