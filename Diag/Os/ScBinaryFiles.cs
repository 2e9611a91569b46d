using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.Files;
using Alvovio.Help.DB;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Defines a collector that searches a set of directories and collects binary (typically) files that 
	/// match the maximum file size and other parameters as defined in the Script.xml file.
	/// </summary>
	[ContentProperty("Items")]
	public class ScBinaryFiles : FileCollectorBase<ScBinaryFile, ViewBinaryFileList, ViewTextFile>
	{
		/// <summary>
		/// Defines if the script should be allowed to collect to multiple archive folders.
		/// </summary>
		public bool AllowMultipleArchivePaths { get; set; }

		/// <summary>
		/// The files found by all items, in item order.
		/// </summary>
		public List<long> ItemUIDs
		{
			get { return Items.SelectMany(item => item.ItemUIDs).ToList(); }
		}

		/// <summary>
		/// Collect the individual files using the collector.
		/// </summary>
		/// <param name="collector"></param>
		protected override void PostCollect(IFileInfoCollector collector)
		{
			// Attach the progress callback to the collector
			collector.ProgressController = ScriptProgress;

			// Collect the lightweight file objects
			base.PostCollect(collector);

			// Collect each individual file (Using full paths).
			Dictionary<long, string> pathMap = new Dictionary<long, string>();
			// Build a list of all the files to be collected
			foreach (ScBinaryFile item in Items)
			{
				// Files with an initial bytes filter were already checked and collected one by one
				// in CollectFile.
				if (item.HasInitialData == false)
				{
					foreach (long uid in item.ItemUIDs)
					{
						string dirInArchiveMap;
						// If the directory is not mapped use the default value.
						if (item.DirInArchiveMap.TryGetValue(uid, out dirInArchiveMap) == false)
							dirInArchiveMap = item.DirInArchive;
						// Treat an empty string as a null
						if (dirInArchiveMap == "")
							dirInArchiveMap = null;

						pathMap[uid] = dirInArchiveMap;
					}
				}
			}

			// Nothing is indexed or compressed when no file qualifies.
			if (pathMap.Count > 0)
			{
				ResetProgress(ProgressModeType.DetermineProgress, "IndexingFilesForCompression_LT", pathMap.Count, 1);
				collector.AllowMultipleArchivePaths = AllowMultipleArchivePaths;
                collector.CollectWholeFiles(pathMap, SendByteProgress);
			}
		}

		bool SendByteProgress(ulong pos, ulong range)
		{
			// ulong.MaxValue means "no change" for either value.
			if (range != ulong.MaxValue)
				SetProgressRange((long)range);
			if (pos != ulong.MaxValue)
				SetProgressValue((long)pos);
			
			// Returning false on cancellation tells the collector to stop rather than letting the
			// exception cross into it.
			try
			{
				CheckForCancel();
			}
			catch
			{
				return false;
			}
			return true;
		}

		protected override string ProgressText
		{
			get { return "CollectBinaryFiles_LT"; }
		}
	}

	/// <summary>
	/// Displays a list of files that have been collected.
	/// </summary>
	public class ViewBinaryFileList : ViewFileList
	{
		/// <summary>
		/// Determines how the file's contents will be displayed.
		/// </summary>
		public FormatType Format { get; set; }

		/// <summary>
		/// Specifies the file viewer to use (SdvData.BinaryFileList instead of SdvData.FileList).
		/// </summary>
		public override string DisplayedBy
		{
			get { return "SdvData.BinaryFileList"; }
		}

		/// <summary>
		/// Creates a new instance of the ViewBinaryFileList object.
		/// </summary>
		public ViewBinaryFileList()
		{
			Source = new ObjectName();
		}
	}

	/// <summary>
	/// Defines a collection type that allows files to be collected that are listed in the
	/// CustomFiles.Pending variable.
	/// </summary>
	public class ScCustomFiles : Collector
	{
		/// <summary>
		/// If true, the collected item will be part of the Collector name as defined in the name attribute.
		/// </summary>
		protected override bool AddNameToSource { get { return true; } }

		/// <summary>
		/// A static sequence. Having a static sequence will insure unique names
		/// but does not guarantee they are always the same.
		/// </summary>
		/// <returns>The next sequence number.</returns>
		private static int NextSequence()
		{
			// Not thread-safe; concurrent construction could produce the same name.
			return _next_seq++;
		}

		/// <summary>
		/// Creates a new instance of ScCustomFiles. Basically it derives a sequence name for the
		/// collector function.
		/// </summary>
		public ScCustomFiles()
		{
			this.Name = NextSequence().ToString();
		}

		/// <summary>
		/// Progress operations define a group of progress messages that are related to add one another.
		/// Progress operations are defined in the Language resource file.
		///</summary>
		public override string ProgressOperation
		{
			// Reuses the binary files collector's progress messages.
			get { return new ScBinaryFiles().ProgressOperation; }
		}

		/// <summary>
		/// Runs the ScCustomFiles collector. This collector collects those files as defined
		/// in the CustomFiles.Pending variable.
		/// </summary>
		/// <returns>Returns the status from the collection.</returns>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
		public override SdCmdTbl.Status Run()
		{
			// Get list of pending and errors files
			ScBinaryFiles files = new ScBinaryFiles()
			{
				Name = Name
			};

			string pendingFiles = DbVar.Get<string>(Db, "CustomFiles.Pending");
			if (!string.IsNullOrEmpty(pendingFiles))
			{
				// One path per line; a trailing "\r" is kept as part of the path.
				string[] itemArray = pendingFiles.Split(new char[] { '\n' });
				foreach (string item in itemArray)
				{
					try
					{
						ScBinaryFile file = new ScBinaryFile()
						{
							Path = item,
							SystemView = SystemView.Real
						};

						// Treat a leading + as a flag to collect the entire
						// tree instead of the above set.
						if (item.StartsWith("+"))
						{
							string rpath = item.Substring(1);
							file.Path = LongPath.Combine(LongPath.Combine(LongPath.GetDirectory(rpath), "**"), LongPath.GetFilename(rpath));
						}

						// Handle variables in the pending file
						if (item.IndexOf('%') >= 0)
						{
							// A path with variables is tried three ways: custom files, thread
							// environment and environment strings, so it may match under more than
							// one.
							file.ExpandBy = ExpandBy.CustomFiles;
							files.Items.Add(new ScBinaryFile() { Path = file.Path, SystemView = file.SystemView, ExpandBy = ExpandBy.ThreadEnvironment });
							files.Items.Add(new ScBinaryFile() { Path = file.Path, SystemView = file.SystemView, ExpandBy = ExpandBy.EnvironmentStrings });
						}
						files.Items.Add(file);
					}
					catch
					{
					}
				}
			}
			files.DirectCmd(new ObjectName(), this);
			const string CustomFilesGroup = "CustomFiles";
			string[] groups = new string[] { CustomFilesGroup };

			// Add the collected files to the custom files group; record the others as errors.

			StringBuilder errorFiles = new StringBuilder();
			foreach (long uid in files.ItemUIDs)
			{
				CheckForCancel();
				IFileInfo fileInfo = FileInfo.Lookup(this.Db, uid);

				if (fileInfo.AreContentsCollectedInArchive)
				{
					SdGroupsTbl.AddGroupsForItem(Db, SdGroupsTbl.ItemType.File, uid, groups);
				}
				else
				{
					// Each file not in the archive is added as one line of the error list.
					errorFiles.AppendDelimited(fileInfo.NativePath, "\n");
				}
			}
			// The pending list is cleared even when some files failed; those go to
			// CustomFiles.Errors and are not retried.
			DbVar.Set<string>(Db, "CustomFiles.Pending", "", new ObjectName());
			DbVar.Set<string>(Db, "CustomFiles.Errors", errorFiles.ToString(), new ObjectName());

			// Always succeeds; per-file failures are reported only through CustomFiles.Errors.
			return SdCmdTbl.Status.Success;
		}

		/// <summary>
		/// Is used to build a unique name to attach to the DBResult.
		/// </summary>
		private static int _next_seq = 0;
	}
}
