/*
 * Shows the collected contents of a text file in a single paragraph when the element loads. The
 * path is expanded according to ExpandBy and shown after a translated File label. Depending on the
 * collected record, the paragraph then gets the file contents, or a translated message for a
 * collection error, for contents not collected, or for a file not found.
 */
using System;
using System.Windows;
using System.Windows.Documents;

using Alvovio.Diag;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Win;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Displays the contents of a collected text file.
	/// </summary>
	public class TextFile: Section
	{
		public string File { get; set; }
		/// <summary>
		/// This is set only by the Loaded handler and stays null until the element loads.
		/// </summary>
		public string FileExpanded { get; private set; }
		public SystemView SystemView { get; set; }
		public ExpandBy ExpandBy { get; set; }

		public TextFile()
		{
			Loaded += TextFile_Loaded;

			// Native is the default view; set SystemView to look the file up in another view.
			SystemView = SystemView.Native;
		}

		void TextFile_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= TextFile_Loaded;

			Paragraph p = new Paragraph();

			using (Db db = App.Current.Sdb.OpenDb())
			{
				// For Data and SdVar the path is not expanded and FileExpanded takes the path as
				// given.
				if (ExpandBy != ExpandBy.Data && ExpandBy != ExpandBy.SdVar)
					FileExpanded = Expand.Value(db, ExpandBy, File);
				else
					FileExpanded = File;

				using (DbLang dblang = App.Current.OpenDbLang())
				{
					string file_lt = LtStringEx.Translate("File_LT", dblang);

					p.Inlines.Add(file_lt + ": " + FileExpanded + Environment.NewLine + Environment.NewLine);
				}

				try
				{
					using (DbLang dblang = App.Current.OpenDbLang())
					{
						// The lookup uses the expanded path, so with Data or SdVar it uses File
						// exactly as given.
						IFileInfo fileinfo = FileInfo.LookupByPath(db, FileExpanded, this.SystemView);

						if (FsObject.IsPresent(fileinfo))
						{
							if (fileinfo.IsError)
							{
								string error_lt = LtStringEx.Translate("TextFileCollectionError_LT", dblang);
								p.Inlines.Add(error_lt);
							}
							else if (fileinfo.AreContentsCollected)
							{
								Alvovio.Diag.Tables.TextFileTransform.Transform? defaultTransform;
								// The contents are fetched by the file's UID in TextFile format
								// and appended through Blob.ToString.
								Blob b = TextFileCollector.GetFileData(db, fileinfo.UID, out defaultTransform, FormatType.TextFile);

								p.Inlines.Add(b.ToString() + Environment.NewLine);
							}
							else
							{
								string contentnotcollected_lt = LtStringEx.Translate("TextFileContentNotCollected_LT", dblang);
								p.Inlines.Add(contentnotcollected_lt);
							}
						}
						else
						{
							string unabletofindtextfile_lt = LtStringEx.Translate("UnableToFindTextFile_LT", dblang);
							p.Inlines.Add(unabletofindtextfile_lt);
						}
					}
				}
				catch (Exception)
				{}
			}

			// The paragraph is added even when the lookup throws, so the label line with the path
			// is always shown.
			Blocks.Add(p);
		}
	}
}
