/*
 * Copies the selected, not yet copied, copyable SmrItems into a series of zip archives in a
 * destination folder and returns the failures. CopyItemGroup.CreateList wraps each item in a
 * CopyItem, which measures its size, and packs the items into groups of at most nine items and
 * 19,500,000 bytes. CopyItems copies each group's items into a private temp folder and compresses
 * them to the next free GroupN.zip. It then checks that each copied name is in the zip, marks
 * those items copied, and empties the temp folder before the next group. Reported progress runs
 * from 0 to 100 across copying and compressing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32.SafeHandles;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Reporting;
using System.Diagnostics.CodeAnalysis;
using Path = System.IO.Path;

namespace Alvovio.Diag.Ui
{
	public class CopyFiles
	{
		/// <summary>
		/// Holds the items that go into one zip archive, plus the running byte total used to cap
		/// its size.
		/// </summary>
		private class CopyItemGroup : IEnumerable<CopyItem>, System.Collections.IEnumerable
		{
			private List<CopyItem> Items;

			private long TotalBytes;

			public int Count
			{
				get
				{
					return Items.Count;
				}
			}

			public CopyItemGroup(CopyItem item)
			{
				Items = new List<CopyItem>();
				Items.Add(item);
				TotalBytes = item.ByteLength;
			}

			/// <summary>
			/// Refuses the item when the group already has nine items or the new total would exceed
			/// 19,500,000 bytes, leaving the group unchanged. The constructor skips both checks, so
			/// a single item larger than the limit still gets a group of its own.
			/// </summary>
			public bool Add(CopyItem item)
			{
				if (Items.Count > 0 && ((Items.Count >= 9) || ((TotalBytes + item.ByteLength) > 19500000)))
				{
					return false;
				}
				Items.Add(item);
				TotalBytes += item.ByteLength;
				return true;
			}

			public IEnumerator<CopyItem> GetEnumerator()
			{
                return this.Items.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.Items.GetEnumerator();
			}

			/// <summary>
			/// Packs items largest first, each into the first group that accepts it. Only items
			/// that are selected, not yet copied and copyable are taken, and total_count gets their
			/// number before grouping. Example with 15M, 10M and 4M bytes: 15M opens group one; 10M
			/// would make 25M there, so it opens group two; 4M fits in group one for 19M. Groups
			/// come back in creation order.
			/// </summary>
			[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo")]
			[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
			public static List<CopyItemGroup> CreateList(IEnumerable<SmrItem> smrItemList, out int total_count)
			{
				List<CopyItem> list = new List<CopyItem>();
				foreach (SmrItem smrItem in smrItemList)
				{
					if (smrItem.IsSelected && !smrItem.IsCopied && smrItem.CanCopy)
					{
						list.Add(new CopyItem(smrItem));
					}
				}
				total_count = list.Count;
				// Sorts in descending size order, because negating the comparison reverses it.
				list.Sort((CopyItem a, CopyItem b) => (a.ByteLength.CompareTo(b.ByteLength) * -1));
				List<CopyItemGroup> list2 = new List<CopyItemGroup>();
				List<CopyItemGroup> list3 = new List<CopyItemGroup>();
				{
					foreach (CopyItem item2 in list)
					{
						// The predicate calls Add, so FindIndex both finds a group and fills it.
						// It stops at the first group that accepts, so each item lands in one
						// group only.
						int num = list3.FindIndex((CopyItemGroup group) => group.Add(item2));
						// No group accepted the item, so it starts a new one.
						if (num < 0)
						{
							CopyItemGroup item = new CopyItemGroup(item2);
							list3.Add(item);
							list2.Add(item);
						}
						else if (list3[num].Count > 9)
						{
							list3.RemoveAt(num);
						}
					}
					return list2;
				}
			}
		}

		/// <summary>
		/// Wraps one SmrItem with its size in bytes, the name it was copied under and the last copy
		/// error.
		/// </summary>
		private class CopyItem
		{
            private SmrItem _SmrItem;
			public string Name
			{
				get
				{
					return this._SmrItem.Name;
				}
			}

			public string FilePath
			{
				get
				{
					return this._SmrItem.FilePath;
				}
			}

			public string DestName
			{
				get;
				private set;
			}

			public string CopyError
			{
				get;
				private set;
			}

			public long ByteLength
			{
				get;
				private set;
			}

			public bool IsCopied
			{
				set
				{
					this._SmrItem.IsCopied = value;
				}
			}

			/// <summary>
			/// Measures the size once here. A failed measurement leaves ByteLength at 0, so such
			/// items sort last and never push a group over the byte limit.
			/// </summary>
			public CopyItem(SmrItem smrItem)
			{
				this._SmrItem = smrItem;
				if (this._SmrItem is SpeSmrItem)
				{
					InitSpeSmrItem();
				}
				else
				{
					InitOthers();
				}
			}

			private void InitSpeSmrItem()
			{
				// Takes the size from the item's own file handle, which the using block closes. A
				// null handle or a size query that throws leaves ByteLength at 0.
				using (SafeFileHandle safeFileHandle = (this._SmrItem as SpeSmrItem).GetFileHandle())
				{
					if (safeFileHandle != null)
					{
						long byteLength = 0;
						try
						{
							FileSystem.GetFileSize(safeFileHandle, ref byteLength);
						}
						catch
						{
						}
						this.ByteLength = byteLength;
					}
				}
			}

			private void InitOthers()
			{
				try
				{
                    ByteLength = FileSystem.GetFileSize(this._SmrItem.FileInfo.NativePath, App.Current.Architecture == SdOs.OsArchitecture.x64);

				}
				catch
				{
				}
			}

			/// <summary>
			/// Copies into destPath under a name that no file or folder there already uses, and
			/// records that name in DestName. Returns true with CopyError null on success; on
			/// failure CopyError holds a message or a resource key.
			/// </summary>
			public bool Copy(string destPath)
			{
				int num = 0;
				this.DestName = Path.Combine(destPath, this.Name);
				// Example: if report.txt is taken, report (1).txt, then report (2).txt and so on
				// are tried.
				while (File.Exists(this.DestName) || Directory.Exists(this.DestName))
				{
					num++;
					this.DestName = Path.Combine(destPath, Path.GetFileNameWithoutExtension(this.Name) + " (" + num + ")" + Path.GetExtension(this.Name));
				}
				try
				{
					if (this._SmrItem is SpeSmrItem)
					{
						if (!CopySmrProgram((this._SmrItem as SpeSmrItem).SmrProgram, this.DestName))
						{
							return false;
						}
					}
					else if (this._SmrItem is CombinedSmrItem)
					{
						// For a combined item, a failed program copy falls back to copying the
						// file by its native path.
						if (!CopySmrProgram((this._SmrItem as CombinedSmrItem).SmrProgram, this.DestName))
						{
                            FileSystem.FileCopy(this._SmrItem.FileInfo.NativePath, this.DestName, App.Current.Architecture == SdOs.OsArchitecture.x64);				
						}
					}
					else
					{
                        FileSystem.FileCopy(this._SmrItem.FileInfo.NativePath, this.DestName, App.Current.Architecture == SdOs.OsArchitecture.x64);
					}
					// Clears any error left by a failed program copy before the fallback
					// succeeded.
					this.CopyError = null;
					return true;
				}
				catch (Exception ex)
				{
					// Exceptions from either kind of file copy end up here, and the method returns
					// false.
					this.CopyError = ex.Message;
				}
				return false;
			}

			/// <summary>
			/// Streams the program's file through its open handle into dest in 1024-byte chunks. A
			/// null program, or a handle that cannot be opened, returns false with a resource key
			/// in CopyError.
			/// </summary>
			private bool CopySmrProgram(SmrProgram program, string dest)
			{
				if (program == null)
				{
					this.CopyError = "CannotCopy_NotAFile_LT";
					return false;
				}
				SafeFileHandle fileHandle;
				if (!GetFileHandle(program, out fileHandle))
				{
					return false;
				}
				try
				{
					using (fileHandle)
					{
						using (FileStream fileStream = new FileStream(fileHandle, FileAccess.Read))
						{
							using (FileStream fileStream2 = File.OpenWrite(dest))
							{
								try
								{
									using (BinaryReader binaryReader = new BinaryReader(fileStream))
									{
										using (BinaryWriter binaryWriter = new BinaryWriter(fileStream2))
										{
											byte[] array = new byte[1024];
											int count;
											while ((count = binaryReader.Read(array, 0, 1024)) > 0)
											{
												binaryWriter.Write(array, 0, count);
											}
											this.CopyError = null;
											return true;
										}
									}
								}
								catch (Exception ex)
								{
									// Keeps the read or write error, removes the partial copy and
									// rethrows, so the outer catch returns false.
									this.CopyError = ex.Message;
									File.Delete(dest);
									throw;
								}
							}
						}
					}
				}
				catch (Exception ex2)
				{
					// Keeps an error already recorded by the inner catch rather than overwriting
					// it.
					if (this.CopyError == null)
					{
						this.CopyError = ex2.Message;
					}
					return false;
				}
			}

			/// <summary>
			/// Opens an owned handle to the program's file target. AsFileTarget failures are
			/// swallowed and reported as not-a-file, and a zero handle is reported as an opening
			/// error. On any failure hFile is a non-owning zero handle, so the out parameter is
			/// always assigned.
			/// </summary>
			private bool GetFileHandle(SmrProgram program, out SafeFileHandle hFile)
			{
				try
				{
					SmrFileTarget smrFileTarget = null;
					try
					{
						smrFileTarget = program.AsFileTarget();
					}
					catch
					{
					}
					using (smrFileTarget)
					{
						if (smrFileTarget != null)
						{
							IntPtr fileHandle = smrFileTarget.GetFileHandle();
							if (fileHandle.ToInt64() != 0)
							{
								// The SafeFileHandle owns the raw handle, so disposing it in
								// CopySmrProgram closes it.
								hFile = new SafeFileHandle(fileHandle, true);
								return true;
							}
							this.CopyError = "CannotCopy_ErrorOpeningHandle_LT";
						}
						else
						{
							this.CopyError = "CannotCopy_NotAFile_LT";
						}
					}
				}
				catch (Exception ex)
				{
					this.CopyError = ex.Message;
				}
				hFile = new SafeFileHandle(IntPtr.Zero, false);
				return false;
			}
		}

		/// <summary>
		/// Number of items to copy; CreateList sets it and progress uses it as the divisor.
		/// </summary>
		private int _TotalCnt;

		private string _BaseDestFolder;

		/// <summary>
		/// Last archive number used; it keeps growing across calls on the same instance.
		/// </summary>
		private int _GroupFolder;

		public BackgroundWorker Worker
		{
			get;
			set;
		}

		/// <summary>
		/// Scales the step count to 0–100. Each item counts once when copied and once when
		/// compressed, so with 4 items, 8 steps give 8*50/4 = 100. Does nothing without a worker
		/// that reports progress.
		/// </summary>
		private void ReportProgress(int progress)
		{
			if (Worker != null && Worker.WorkerReportsProgress)
			{
				Worker.ReportProgress(progress * 50 / _TotalCnt);
			}
		}

		/// <summary>
		/// Returns pairs of file path and error for items that failed to copy or were missing from
		/// their zip. Items found in the zip are marked copied.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031", Justification = "Legacy code that has auto translated to .NET 3.0, can not afford into Breaking Changes by introducing code side risks and GUI testing is too a thin to cover all possibilities, and also the Optimistic Execution")]
		public List<KeyValuePair<string, string>> CopyItems(string destFolder, IEnumerable<SmrItem> smrItemList, UiActionCopy.CopyType copyType)
		{
			_BaseDestFolder = destFolder;
			// All groups share one temp staging folder. It is emptied after each group, so it
			// holds only the current group's copies.
			string text = Path.Combine(App.Current.PrivateTempDir, "CopyFiles");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			List<CopyItemGroup> list = CopyItemGroup.CreateList(smrItemList, out _TotalCnt);
			List<KeyValuePair<string, string>> list2 = new List<KeyValuePair<string, string>>();
			int progress = 0;
			foreach (CopyItemGroup item in list)
			{
				foreach (CopyItem item2 in item)
				{
					item2.Copy(text);
					int num = progress + 1;
					progress = num;
					ReportProgress(num);
					if (item2.CopyError != null)
					{
						list2.Add(new KeyValuePair<string, string>(item2.FilePath, item2.CopyError));
					}
				}
				string nextGroupFolder = GetNextGroupFolder();
				// The callback reports compression steps on top of the steps already counted.
				FileCompress.CompressFilesToZip(nextGroupFolder, text, delegate(int count)
				{
					ReportProgress(progress + count);
				});
				progress += item.Count;
				ReportProgress(progress);
				List<string> filenamesInZip = FileSystem.GetFilenamesInZip(nextGroupFolder);
				// Only items copied without error are checked. A copied name missing from the
				// archive is reported as a compression error, and that item stays not copied.
				foreach (CopyItem item3 in item)
				{
					if (item3.CopyError == null)
					{
						if (!IsFilePresent(filenamesInZip, Path.GetFileName(item3.DestName)))
						{
							list2.Add(new KeyValuePair<string, string>(item3.FilePath, "CannotCopy_ErrorCompressing_LT"));
						}
						else
						{
							item3.IsCopied = true;
						}
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					string[] files = Directory.GetFiles(text);
					foreach (string text2 in files)
					{
						try
						{
							// Clears a read-only attribute first, because it would make Delete
							// fail. A file that still cannot be deleted is skipped.
							File.SetAttributes(text2, File.GetAttributes(text2) & ~FileAttributes.ReadOnly);
							File.Delete(text2);
						}
						catch
						{
						}
					}
				}
			}
			return list2;
		}

		/// <summary>
		/// Matches names ignoring case. On a miss it also shows a message box listing the archive's
		/// entries.
		/// </summary>
		private bool IsFilePresent(List<string> filenames, string filename_to_find)
		{
			if (filenames.FindIndex((string name) => name.Equals(filename_to_find, StringComparison.InvariantCultureIgnoreCase)) >= 0)
			{
				return true;
			}
			string items = "";
			filenames.ForEach(delegate(string name)
			{
				items = items + "\n" + name;
			});
			LtMessageBox.Show("Unable to find file " + filename_to_find + " in items: " + items);
			return false;
		}

		/// <summary>
		/// Tries Group1.zip, Group2.zip and so on in the base destination folder until the name is
		/// used by neither a file nor a folder.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo")]
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
		private string GetNextGroupFolder()
		{
			string result;
			do
			{
				this._GroupFolder++;
				result = Path.Combine(this._BaseDestFolder, "Group" + this._GroupFolder + ".zip");
			}
			while (Directory.Exists(result) || File.Exists(result));
			return result;
		}
    }
}
