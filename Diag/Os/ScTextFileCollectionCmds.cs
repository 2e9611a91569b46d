using System;
using System.Collections.Generic;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using DC = Alvovio.Help.DC;
using Alvovio.Help;
using Transform = Alvovio.Diag.Tables.TextFileTransform.Transform;


namespace Alvovio.Diag.Os
{
    public class ScTextFile: FileContentsScriptItem<ViewTextFile>
    {
        public string Description { get; set; }
        public FormatType Format { get; set; }

        /// <summary>
        /// Action to take if the file is too large to collect
        /// </summary>
        public SizeExceededAction ActionIfOversize { get; set; }

        /// <summary>
        /// Names of the properties recorded when the command is logged.
        /// </summary>
        private static LogCmds _LogCmds = new LogCmds(typeof(ScTextFile), new List<string>()
        {
            "SystemView",
            "ExpandBy",
            "Path",
        });
        protected override LogCmds LogCmds { get { return _LogCmds; } }

        protected override SdGroupsTbl.ItemType ItemType { get { return SdGroupsTbl.ItemType.File; } }

        public ScTextFile()
        {
            // Oversize files are collected by default; only ActionIfOversize set to Skip rejects
            // them in AcceptSize.
            SizeLimit = int.MaxValue;
            ActionIfOversize = SizeExceededAction.Collect;
            Format = FormatType.AsPlainText;
        }

        /// <summary>
        /// The Product that called this script item.
        /// Store at CollectItem time to avoid concerns that data should be preserved after the object exits.
        /// </summary>
        public string Product { get; private set; }

        public override void CollectItem(DC.IFileInfoCollector collector, Collector scriptCmd, System.Collections.Generic.Dictionary<long, PathMap> outRelativePathMap = null)
        {
            // Product must be set before the base collects, because CollectFile and its overrides
            // read it.
            Product = scriptCmd.ShortName;

            // ScriptCmdInfo appears in logged error messages.
            ScriptCmdInfo = string.Format("Product='{0}', Description='{1}', ", this.Product, this.Description);

            base.CollectItem(collector, scriptCmd, outRelativePathMap);
        }

        protected override bool CollectFile(ScriptCmd scriptCmd, DC.IFileInfoCollector collector, long uid)
        {
            var info = FileInfo.Lookup(scriptCmd.Db, uid);
            if (info == null)
            {
                // If the file has not been collected, returning without action will result in an error.
                return true;
            }

            try
            {
                // Collection errors are stored in the database and still return true, so a failure
                // shows up later in ResultCheck instead of stopping the other files.
                TextFileCollector.Collect(scriptCmd.Db, collector, new TextFileCollector(this, info));
            }
            catch (Exception ex)
            {
                string productInfo = string.Format("Product='{0}', Description='{1}', ", Product, Description);
                ex.ReportTo(ReportException.To.DBStored, scriptCmd.Db, productInfo);  
            }

            return true;
        }


        /// <summary>
        /// Gets a file from the given path stored in the DB.  An exception is thrown if the file has not been collected.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="format"></param>
        /// <param name="preferred_transform"></param>
        /// <returns></returns>
        protected string GetFile(Db db, 
            FormatType format = FormatType.AsPlainText, 
            Transform preferred_transform = Transform.HtmlToPlainText)
        {
            // Throws rather than returning empty, so callers can tell a file that was never
            // collected from an empty one.
            if (!IsContentAvailable(db, format))
            {
                throw new FileInfo.FileException("File not collected");
            }

            return TextFileCollector.GetFile(db, FileUID, format, preferred_transform);
        }

        /// <summary>
        /// Indicates if the file that backs the current object exists and has matching
        /// collected content.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        private bool IsContentAvailable(Db db, FormatType format = FormatType.AsPlainText)
        {
            var info = FileInfo.Lookup(db, FileUID);
            if (FsObject.IsPresent(info) == false)
                return false;

            if (format == FormatType.AsHtml)
                return info.IsHtmlContentCollectedInDatabase;

            return info.AreContentsCollectedInDatabase;
        }

        /// <summary>
        /// Adds an HTML version of the object to the DB.
        /// </summary>
        /// <param name="htmlStream"></param>
        /// <param name="encoding"></param>
        protected void AddHtml(Db db, System.IO.Stream htmlStream, Blob.EncodingType encoding)
        {
            var info = FileInfo.Lookup(db, FileUID);

            if (info != null)
                info.AddHtml(db, htmlStream, encoding);
        }

        /// <summary>
        /// Implements the ResultCheck for this class
        /// </summary>
        /// <param name="scriptCmd"></param>
        /// <returns></returns>
        public override SdCmdTbl.Status ResultCheck(Collector scriptCmd)
        {
            // exceptionLocation records the last step reached, so a rethrown exception's log shows
            // where it happened.
            string exceptionLocation = "ResultCheck 1";
            try
            {
                // Check there was anything collected
                if (ItemUIDs.Count == 0)
                {
                    exceptionLocation = "ResultCheck 1a";
                    string msg = "No matching text files found.";

                    // A missing match fails the command only under ErrorIfNoFilesMatch; otherwise
                    // the status is left as it was and only a log entry is written.
                    if (AutoError == ErrorHandling.ErrorIfNoFilesMatch)
                    {
                        this.SetIsDcAutoErrorTrue(scriptCmd, msg, Path);
                        _CmdStatus = SdCmdTbl.Status.FilesSkipped;
                    }

                    exceptionLocation = "ResultCheck 1b";
                    scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, msg + " File: " + Path));
                    return _CmdStatus;
                }

                // If the original command did not require a wild card or different kind of search 
                // pattern, there should only be one item. Otherwise, we will enumerate and check them all.

                exceptionLocation = "ResultCheck 2";
                foreach (var uid in ItemUIDs)
                {
                    var info = FileInfo.Lookup(scriptCmd.Db, uid);
                    if (FsObject.IsPresent(info) == false)
                    {
                        exceptionLocation = "ResultCheck 2a";
                        string path = info == null ? "Unknown" : info.NativePath;
                        string msg = "Text file not found: " + path;

                        if (AutoError == ErrorHandling.ErrorIfNoFilesMatch)
                        {
                            this.SetIsDcAutoErrorTrue(scriptCmd, msg, path);
                            _CmdStatus = SdCmdTbl.Status.FilesSkipped;
                        }

                        exceptionLocation = "ResultCheck 2aa";
                        scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, msg));
                        continue;
                    }

                    if (info.IsError)
                    {
                        exceptionLocation = "ResultCheck 2b";
                        string msg = "Error accessing text file. Winerror: " + info.Error.ToString();

                        if (AutoError == ErrorHandling.ErrorIfFileIsError)
                        {
                            this.SetIsDcAutoErrorTrue(scriptCmd, msg, info.NativePath);
                            // This can overwrite the FilesSkipped status set for an earlier file
                            // in the loop.
                            _CmdStatus = SdCmdTbl.Status.Error; //ERROR_IF_FILE_IS_ERROR takes precedence.
                        }

                        exceptionLocation = "ResultCheck 2ba";
                        scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, msg + ". File: " + info.NativePath));
                        continue;
                    }

                    // This check exists because of an apparent inconsistency, where sometimes 
                    // folders with error state images appear to have error state OK.
                    // This may be because of reliance on the any_error flag for the summary entry which presumably should
                    // be folder independent.
                    if (info.AreContentsCollected == false)
                    {
                        exceptionLocation = "ResultCheck 2c";
                        string msg = "Error collecting text file.";

                        // Every mode except SkipIfNoFilesMatch treats contents that could not be
                        // collected as an error.
                        if (AutoError != ErrorHandling.SkipIfNoFilesMatch)
                        {
                            this.SetIsDcAutoErrorTrue(scriptCmd, msg, info.NativePath);
                            _CmdStatus = SdCmdTbl.Status.Error;
                        }

                        exceptionLocation = "ResultCheck 2ca";
                        scriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, msg + info.NativePath)); 

                        continue;
                    }
                    exceptionLocation = "ResultCheck 2d";
                    // Only files that passed all the checks above are deleted.
                    if (DeleteAfterCollecting)
                    {
                        exceptionLocation = "ResultCheck 2da";
                        DeleteFile(info);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DcLog, string.Format("exceptionLocation: {0}", exceptionLocation));
                throw;
            }
            return _CmdStatus;
        }

        protected override bool AcceptSize(DC.IFileInfo info)
        {
            // A file that does not exist is accepted so that its absence gets reported, not
            // filtered out.
            return !info.Exists || info.Size <= SizeLimit || ActionIfOversize != SizeExceededAction.Skip;
        }
    }




    /// <summary>
    /// Collect multiple text files.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ScTextFiles<T> : FileCollectorBase<T, ViewTextFileList, ViewTextFile> where T : ScTextFile    
    {
        protected override string ProgressText
        {
            get { return "CollectTextFile_LT"; }
        }
    }


    /// <summary>
    /// Collect multiple generic text files
    /// </summary>
    public class ScTextFiles : ScTextFiles<ScTextFile>
    {
        //Needed in case there is no other child in script and an old version of SdvData is loaded.
        public ScTextFiles()
        {
        }

        /// <summary>
        /// Items is assumed to be initialized by the base constructor before this runs.
        /// </summary>
        public ScTextFiles(IEnumerable<ScTextFile> items)
        {
            Items.AddRange(items);
        }
    }
}
