using System.Collections.Generic;
using System.Windows.Markup;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.Files;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// This class stores the details of a specific file that is desired to be collected.
	/// </summary>
	[ContentProperty("DirInArchive")]
	public class ScBinaryFile : FileContentsScriptItem<ViewTextFile>
	{
		private string _InitialHex;
		private byte[] _InitialData;

		/// <summary>
		/// Get the Command Log Commands for this type of item
		/// </summary>
		protected override LogCmds LogCmds
		{
			get { return _LogCmds; }
		}

		/// <summary>
		/// Defines what directory the collected file should be collected to. The primary result directory
		/// is defined via the destination element of the scbinary item.
		/// </summary>
		public string DirInArchive { get; set; }

		/// <summary>
		/// Defines mappings of directories for multiple items.
		/// </summary>
		internal Dictionary<long, string> DirInArchiveMap { get { return _DirInArchiveMap; } }

		/// <summary>
		/// The bytes to be compared at the start of the file in hex.  If provided,
		/// only files starting with these bytes will be collected.
		/// </summary>
		public string IfInitialHex
		{
			get { return _InitialHex; }
			set
			{
				_InitialHex = value;
				if (!string.IsNullOrEmpty(value))
					_InitialData = SdConvert.HexToBytes(value);
			}
		}

		/// <summary>
		/// Determines if  the file needs special processing.
		/// </summary>
		internal bool HasInitialData { get { return _InitialData != null; } }

		protected override SdGroupsTbl.ItemType ItemType
		{
			get { return Alvovio.Diag.Tables.SdGroupsTbl.ItemType.File; }
		}

		/// <summary>
		/// Files with no initial bytes filter are collected in bulk later by ScBinaryFiles, so they
		/// count as handled here.
		/// </summary>
		protected override bool CollectFile(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
		{
			return (_InitialData == null) || 
						(collector.CollectWholeFile(uid, DirInArchive, _InitialData) != CollectionResult.Failed);
		}

		public override void CollectItem(IFileInfoCollector collector, Alvovio.Diag.Framework.Collector scriptCmd, Dictionary<long, PathMap> outRelativePathMap = null)
		{
			// A relative path map is requested only when an archive directory is set; any map
			// passed in by the caller is ignored.
			outRelativePathMap = !string.IsNullOrEmpty(DirInArchive) ? new Dictionary<long, PathMap>() : null;

			base.CollectItem(collector, scriptCmd, outRelativePathMap);

			if (outRelativePathMap != null && _ExpandedPaths.Count > 0)
			{
				// Handle multiple expanded paths for the file system object. Each path will be collected to it's own sub directory,
				// however each will have the same base path within the archive.
				if (_ExpandedPaths.Count > 1)
				{
					foreach (var item in outRelativePathMap)
					{
						string subDir = "";
						if (!string.IsNullOrEmpty(item.Value.InstanceName))
							subDir = subDir + "\\" + item.Value.InstanceName;
						if (!string.IsNullOrEmpty(item.Value.Path))
							subDir = subDir + "\\" + item.Value.Path;

						// Items whose instance and relative path are both empty keep the default
						// DirInArchive.
						if (!string.IsNullOrEmpty(subDir))
							DirInArchiveMap[item.Key] = DirInArchive + subDir;
					}
				}
				// Use the sub directory use to front the directory defined in the script file.
				else
				{
					foreach (var item in outRelativePathMap)
					{       // Don't append a sub directory if the archive path points directly at the file
						if (!string.IsNullOrEmpty(item.Value.Path))
						{
							DirInArchiveMap[item.Key] = DirInArchive + "\\" + item.Value.Path;
						}
					}
				}
			}
		}

		/// <summary>
		/// Files not present fail only under AutoErrorOnFile; access errors and failed collection
		/// mark the status Collected rather than Error.
		/// </summary>
		public override SdCmdTbl.Status ResultCheck(Collector scriptCmd)
		{
			// Report if no files are found
			if (ItemUIDs.Count == 0)
			{
				string errorMsg = "No matching binary files found.";
				if (AutoError == ErrorHandling.AutoErrorOnFile)
				{
					SetIsDcAutoErrorTrue(scriptCmd, errorMsg, Path);
					_CmdStatus = SdCmdTbl.Status.Error;
				}
				scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error_2, errorMsg + " File: " + Path));
			}

			// Report any non-collected files
			foreach (long uid in ItemUIDs)
			{
				IFileInfo fileInfo = FileInfo.Lookup(scriptCmd.Db, uid);
				if (!FsObject.IsPresent(fileInfo))
				{
					string errorMsg = "Binary file not found.";
					if (AutoError == ErrorHandling.AutoErrorOnFile)
					{
						SetIsDcAutoErrorTrue(scriptCmd, errorMsg, fileInfo.NativePath);
						_CmdStatus = SdCmdTbl.Status.Error;
					}
					scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error_2, errorMsg + " File: " + fileInfo.NativePath));
					continue;
				}
				
				if (fileInfo.IsError)
				{
					string errorMsg = "Error accessing binary file. Winerror: " + fileInfo.Error.ToString();
					if (AutoError == ErrorHandling.AutoErrorOnAccess)
					{
						SetIsDcAutoErrorTrue(scriptCmd, errorMsg, fileInfo.NativePath);
						_CmdStatus = SdCmdTbl.Status.Collected;
					}
					scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error_2, errorMsg + ". File: " + fileInfo.NativePath));
					continue;
				}

				if (!fileInfo.AreContentsCollected)
				{
					string errorMsg = "Error collecting binary file.";
					if (AutoError != ErrorHandling.FileNotAutoError)
					{
						SetIsDcAutoErrorTrue(scriptCmd, errorMsg, fileInfo.NativePath);
						_CmdStatus = SdCmdTbl.Status.Collected;
					}
					scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error_2, errorMsg + fileInfo.NativePath));
					continue;
				}
				// Only files present, accessible and collected reach deletion.
				if (DeleteAfterCollecting)
				{
					DeleteFile(fileInfo);
				}

			}
			return _CmdStatus;
		}

		Dictionary<long, string> _DirInArchiveMap = new Dictionary<long, string>();
		static LogCmds _LogCmds = new LogCmds(typeof(ScBinaryFile),
			new List<string>() { "SystemView", "ExpandBy", "Path", "DirInArchive" });
	}
}
