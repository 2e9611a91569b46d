/*
 * Finds the configured page files and stores their sizes. Run collects the Memory Management
 * registry values, then reads PagingFiles back from the database. Each line of that value is
 * parsed as a path, optionally followed by an initial size and a maximum size in MB. Only files
 * that exist are added, and the whole PageFile is written inside one transaction.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Discover pagefile
	/// </summary>
	public class ScPageFile : Collector
	{
		private RegistryCollector rc;
		private StRegValue pagefileKeyValue;

		public ScPageFile()
		{
		}

		public override string ProgressOperation
		{
			get { return "ScPageFileDescription_LT"; }
		}

		public override Alvovio.Diag.Tables.SdCmdTbl.Status Run()
		{
            PageFile pagefile = new PageFile();

			Alvovio.Diag.Framework.Sql.TransactionBegin(Db);

			// Gives the root of the system directory, for example "C:\", which replaces the "?:\"
			// placeholder below.
			string systemdrive = Directory.GetDirectoryRoot(Environment.SystemDirectory);
			rc = new RegistryCollector(this);
			rc.CollectKeyValues("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", SystemView.Normal);
			// Read from the database just after the collection step above, so it reflects the
			// values that step stored.
			pagefileKeyValue = StRegValue.LookupByPath(Db, "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "PagingFiles", SystemView.Normal);


			if (pagefileKeyValue != null && !(string.IsNullOrEmpty(pagefileKeyValue.Value)))
			{
				try
				{
					// Each line is one page file; for "?:\pagefile.sys 1024 2048", the path
					// becomes C:\pagefile.sys, basesize 1,073,741,824 bytes and maxsize
					// 2,147,483,648 bytes.
					foreach (string pagefile_spec in pagefileKeyValue.Value.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
					{
						string[] pagefilefields = pagefile_spec.Split(new char[] { ' ' });
						try
						{
							if (pagefilefields[0].Contains(@"?"))
							{
								pagefilefields[0] = pagefilefields[0].Replace(@"?:\", systemdrive);
							}
							System.IO.FileInfo fi = new System.IO.FileInfo(pagefilefields[0].ToString());
							long basesize, maxsize;
							basesize = maxsize = 0;
							// With fewer than three fields, both sizes stay 0.
							if (pagefilefields.Length >= 3)
							{
								basesize = Convert.ToInt64(pagefilefields[1]) * 1024 * 1024;
								maxsize = Convert.ToInt64(pagefilefields[2]) * 1024 * 1024;
							}
							// Entries whose file is not on disk are dropped without any report.
							if (fi.Exists)
							{
								pagefile.PageFileList.Add(new PageFileProperties(fi.FullName, SdConvert.FormatSize(basesize), SdConvert.FormatSize(fi.Length), SdConvert.FormatSize(maxsize)));
							}
						}
						catch (Exception e)
						{
							// A bad entry is reported with its text, and the loop moves on to the
							// next line.
							e.ReportToAlvovio("Value: " + pagefileKeyValue.Value + " pagefilespec: " + pagefile_spec + " FileInfo: " + pagefilefields[0]);
						}
					}
					Write(Db, pagefile);
				}
				catch (ArgumentException e)
				{
					e.ReportToAlvovio(pagefileKeyValue.Value);
				}
			}
			Alvovio.Diag.Framework.Sql.TransactionEnd(Db);
            // Returns Success in every path that reaches this line, whether or not any page file
            // was found.
            return Tables.SdCmdTbl.Status.Success;
		}

		private void Write(Db db, PageFile pagefile)
		{
			pagefile.Write(db, false);
		}
	}
}
