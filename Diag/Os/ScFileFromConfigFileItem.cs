/*
 * Reads a line-oriented configuration file, finds the first line starting with a given prefix, and
 * treats the rest of that line as the path of a file to collect. For each item, ConfigFile is
 * expanded, checked for existence and parsed. The found path is then handed to a binary-file or a
 * text-file collector, depending on FileDestination. ScBinaryFilesByConfig uses ParseLogPath on
 * its own to get a directory without collecting anything. A missing config file or an absent
 * prefix counts as success; only collector exceptions and unsupported destinations change the
 * status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Diag.Framework.WinApi;
using System.Windows.Markup;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// One literal substitution applied to a parsed path: every occurrence of OldValue becomes
	/// NewValue.
	/// </summary>
	public class PathEscape
	{
		public string OldValue { get; set; }
		public string NewValue { get; set; }
		public PathEscape(string oldValue, string newValue)
		{
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}

	public class ScFileFromConfigFileItem : ScriptItem
	{
		public string ConfigFile { get; set; }
		public string ParseString { get; set; }
		public SystemView SystemView { get; set; }
		public ScExternalCmd.CollectionDestType FileDestination { get; set; }
		public ulong SizeLimit { get; set; }
		public int MostRecent { get; set; }
		public ExpandBy ExpandBy { get; set; }
		public string ViewPath { get; set; }
		public string DirInArchive { get; set; }
		public FileDateType MostRecentDateType { get; set; }

		public ScFileFromConfigFileItem()
		{
			// SDBZ routes the found file through the binary-file collector; TXT routes it through
			// the text-file collector instead.
			this.FileDestination = ScExternalCmd.CollectionDestType.SDBZ;
		}
	}

	[ContentProperty("ScFileFromConfigFileItems")]
	public class ScFileFromConfigFile : Collector
	{
		public override string ProgressOperation { get { return "CollectBinaryFiles_LT"; } }
		public List<ScFileFromConfigFileItem> ScFileFromConfigFileItems { get; set; }
		public ScFileFromConfigFile()
			: base()
		{
			ScFileFromConfigFileItems = new List<ScFileFromConfigFileItem>();
		}

		public override SdCmdTbl.Status Run()
		{
			SdCmdTbl.Status status = SdCmdTbl.Status.Success;
			// Every item runs regardless of earlier results, and the returned status is the last
			// non-success item status, so a later NotSupported replaces an earlier Exception.
			foreach (ScFileFromConfigFileItem item in ScFileFromConfigFileItems)
			{
				SdCmdTbl.Status itemStatus = SdCmdTbl.Status.Success;
				itemStatus = ParseAndCollect(item);
				if (itemStatus != SdCmdTbl.Status.Success)
				{
					status = itemStatus;
				}
			}
			return status;
		}

		/// <summary>
		/// Returns false when the expanded config file is absent, and expandedPath then holds the
		/// expanded config path itself rather than a log path. A true result can still carry an
		/// empty path when no line matches.
		/// </summary>
		public bool ParseLogPath(ScFileFromConfigFileItem inConfigItem, out string expandedPath)
		{
			string configFilePath;
			if(!DoesExpandedConfigFileExist(inConfigItem.ConfigFile, inConfigItem.ExpandBy, out configFilePath))
			{
				expandedPath = configFilePath;
				return false;
			}
			expandedPath = GetLogFilePath(configFilePath, inConfigItem.ParseString);

			return true;
		}

		private SdCmdTbl.Status ParseAndCollect(ScFileFromConfigFileItem inConfigItem)
		{
			string configFilePath = string.Empty;
			if (!DoesExpandedConfigFileExist(inConfigItem.ConfigFile, inConfigItem.ExpandBy, out configFilePath))
			{
				return SdCmdTbl.Status.Success;
			}
			string logFilePath = this.GetLogFilePath(configFilePath, inConfigItem.ParseString);
			if (string.IsNullOrEmpty(logFilePath) == false)
			{
				return this.CollectFile(logFilePath, inConfigItem);
			}
			return SdCmdTbl.Status.Success;
		}

		private SdCmdTbl.Status CollectFile(string logFile, ScFileFromConfigFileItem inConfigItem)
		{
			if (inConfigItem.FileDestination == ScExternalCmd.CollectionDestType.SDBZ)
			{
				return CollectAsBinary(logFile, inConfigItem);
			}
			else if (inConfigItem.FileDestination == ScExternalCmd.CollectionDestType.TXT)
			{
				return CollectAsText(logFile, inConfigItem);
			}
			return SdCmdTbl.Status.NotSupported;
		}

		/// <summary>
		/// With FileNotAutoError, ScBinaryFile.ResultCheck only logs missing or uncollected files
		/// and never raises an auto error for them.
		/// </summary>
		private SdCmdTbl.Status CollectAsBinary(string inFile, ScFileFromConfigFileItem inConfigItem)
		{
			SdCmdTbl.Status rtv = SdCmdTbl.Status.Success;
			try
			{
				ScBinaryFile binaryFile = new ScBinaryFile();
				binaryFile.Path = inFile;
				binaryFile.AutoError = ScriptItem.ErrorHandling.FileNotAutoError;
				binaryFile.SystemView = inConfigItem.SystemView;
				binaryFile.Name = inConfigItem.Name;
				binaryFile.SizeLimit = inConfigItem.SizeLimit;
				binaryFile.MostRecent = inConfigItem.MostRecent;
				binaryFile.ExpandBy = ExpandBy.String;
				binaryFile.DirInArchive = inConfigItem.DirInArchive;
				binaryFile.MostRecentDateType = inConfigItem.MostRecentDateType;
				ScBinaryFiles files = new ScBinaryFiles();
				files.Items.Add(binaryFile);
				files.DirectCmd(new ObjectName(this), inConfigItem.Name, this);
			}
			catch (Exception ex)
			{
				ex.ReportTo(ReportException.To.Diag, base.Db);
				rtv = SdCmdTbl.Status.Exception;
			}
			return rtv;
		}

		private SdCmdTbl.Status CollectAsText(string inFile, ScFileFromConfigFileItem inConfigItem)
		{
			SdCmdTbl.Status rtv = SdCmdTbl.Status.Success;
			try
			{
				// Unlike the binary branch, DirInArchive and MostRecentDateType are not copied to
				// the text item.
				ScTextFile textFile = new ScTextFile();
				textFile.Path = inFile;
				textFile.AutoError = ScriptItem.ErrorHandling.FileNotAutoError;
				textFile.SystemView = inConfigItem.SystemView;
				textFile.Name = inConfigItem.Name;
				textFile.SizeLimit = inConfigItem.SizeLimit;
				textFile.MostRecent = inConfigItem.MostRecent;
				textFile.ExpandBy = ExpandBy.String;
				ScTextFiles textFiles = new ScTextFiles();
				textFiles.Items.Add(textFile);
				textFiles.DirectCmd(new ObjectName(this), inConfigItem.Name, this);
			}
			catch (Exception ex)
			{
				ex.ReportTo(ReportException.To.Diag, base.Db);
				rtv = SdCmdTbl.Status.Exception;
			}
			return rtv;
		}

		/// <summary>
		/// Items expanded by UserRegistry or UserRegistry64 go through ExpandFromReg; all others go
		/// through Expand. On an expansion failure the result is false and ExpandedPath is empty.
		/// Otherwise ExpandedPath is the expanded string, whether or not the file exists.
		/// </summary>
		private bool DoesExpandedConfigFileExist(string inConfigFile, ExpandBy inExpandBy, out string ExpandedPath)
		{
			bool rtv;
			string confFilePath = string.Empty;
			try
			{
				if (inExpandBy == ExpandBy.UserRegistry || inExpandBy == ExpandBy.UserRegistry64)
				{
					confFilePath = ExpandFromReg.Value(this.Db, inExpandBy, inConfigFile);
				}
				else
				{
					confFilePath = Expand.Value(this.Db, inExpandBy, inConfigFile);
				}

				rtv = File.Exists(confFilePath);
			}
			catch (Exception ex)
			{
				ex.ReportTo(ReportException.To.Diag, base.Db);
				rtv = false;
			}
			ExpandedPath = confFilePath;
			return rtv;
		}

		private string GetLogFilePath(string inConfigFile, string inParseString)
		{
			string rtv = string.Empty;
			try
			{
				using (StreamReader sr = new StreamReader(inConfigFile))
				{
					String line;
					while ((line = sr.ReadLine()) != null)
					{
						// Only the line is lowercased, so ParseString must be lower-case to match.
						// The prefix is then cut from the original line, which keeps the case of
						// the path. For example, prefix "logdir=" matches "LogDir=C\:\\logs",
						// which yields "C\:\\logs" and, after unescaping, "C:\logs". Only the
						// first matching line is used.
						if (line.ToLower().StartsWith(inParseString, StringComparison.Ordinal))
						{
							rtv = HandleEscapedChars(line.Remove(0, inParseString.Length));
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A read failure is reported and gives an empty path, which ParseAndCollect treats
				// as nothing to collect.
				ex.ReportTo(ReportException.To.Diag, base.Db);
				rtv = string.Empty;
			}
			return rtv;
		}

		private string HandleEscapedChars(string path)
		{
			// The order matters. "a\\:b" first becomes "a\:b" and then stays that way; with the
			// two steps reversed, the result would be "a:b".
			List<PathEscape> escapes = new List<PathEscape>();
			escapes.Add(new PathEscape(@"\:", ":"));
			escapes.Add(new PathEscape(@"\\", @"\"));
			StringBuilder sb = new StringBuilder(path);
			foreach(PathEscape pe in escapes)
			{
				sb = sb.Replace(pe.OldValue, pe.NewValue);
			}

			return sb.ToString();
		}
	}
}
