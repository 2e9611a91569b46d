using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collects a text file's contents into the database for a ScTextFile, and reads collected
    /// text back. A file may hold its text (Contents) and an HTML form (ContentsHtml).
    /// </summary>
    public class TextFileCollector
    {
        readonly ScTextFile _Item;
        readonly IFileInfo _Info;
        readonly string _Path;
        readonly SystemView _View;
        readonly FormatType _Format;

        /// <summary>
        /// Groups the collected file is listed in.
        /// </summary>
        public List<string> Groups { get; set; }

        /// <summary>
        /// The product the file is collected for.
        /// </summary>
        public string Product { get; set; }

        public TextFileCollector(ScTextFile item, IFileInfo info)
        {
            _Item = item;
            _Info = info;
        }

        /// <summary>
        /// Collects the file at path; a relative path is taken in the directory given to Collect.
        /// </summary>
        public TextFileCollector(string path, SystemView view = SystemView.Default, FormatType format = FormatType.Text)
        {
            _Path = path;
            _View = view;
            _Format = format;
        }

        /// <summary>
        /// Records the file and keeps its contents in the database; gives its UID, also when the
        /// file is missing (its record then says so).
        /// </summary>
        public long Collect(Db db, IFileInfoCollector collector = null, long dirUid = 0)
        {
            IFileInfoCollector files = collector ?? new FileInfoCollector(db);
            string path = _Path;
            if (dirUid != 0 && !System.IO.Path.IsPathRooted(path))
                path = System.IO.Path.Combine(DirectoryInfo.Lookup(db, dirUid).NativePath, path);
            long uid = files.CollectFileInfo(path, _View);
            files.CollectFileContents(uid, _Format);
            if (Groups != null && Groups.Count > 0)
                SdGroupsTbl.AddGroupsForItem(db, SdGroupsTbl.ItemType.File, uid, Groups);
            return uid;
        }

        /// <summary>
        /// Keeps the file's contents in the database in the item's format, within its size limit.
        /// </summary>
        public static void Collect(Db db, IFileInfoCollector collector, TextFileCollector text)
        {
            if (!FsObject.IsPresent(text._Info))
                return;
            uint limit = (uint)Math.Min(Math.Max(text._Item.SizeLimit, 0L), (long)uint.MaxValue);
            collector.CollectFileContents(text._Info.UID, text._Item.Format, limit, text._Item.ActionIfOversize);
        }

        static bool IsHtml(FormatType format)
        {
            return format.ToString().IndexOf("Html", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The collected data of the file: the HTML form for an HTML format, else the text. When
        /// only the HTML form was collected for a text request, it is given with defaultTransform
        /// HtmlToPlainText; otherwise defaultTransform is null. Throws FileInfo.FileException when
        /// nothing was collected.
        /// </summary>
        public static Blob GetFileData(Db db, long uid, out TextFileTransform.Transform? defaultTransform, FormatType format)
        {
            defaultTransform = null;
            IFileInfo info = FileInfo.Lookup(db, uid);
            if (info == null)
                throw new FileInfo.FileException("File not collected");

            long blobId = IsHtml(format) ? info.ContentsHtmlID : info.ContentsID;
            if (blobId == 0 && !IsHtml(format) && info.ContentsHtmlID != 0)
            {
                blobId = info.ContentsHtmlID;
                defaultTransform = TextFileTransform.Transform.HtmlToPlainText;
            }
            if (blobId == 0)
                throw new FileInfo.FileException("File not collected");
            return Blob.GetBlob(db, blobId);
        }

        /// <summary>
        /// The collected text of the file; HTML given for a text request is turned into plain
        /// text when the preferred transform is HtmlToPlainText.
        /// </summary>
        public static string GetFile(Db db, long uid, FormatType format = FormatType.Text,
            TextFileTransform.Transform preferred_transform = TextFileTransform.Transform.HtmlToPlainText)
        {
            TextFileTransform.Transform? defaultTransform;
            string text = GetFileData(db, uid, out defaultTransform, format).ToString();
            if (defaultTransform == TextFileTransform.Transform.HtmlToPlainText && preferred_transform == TextFileTransform.Transform.HtmlToPlainText)
                text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, @"<(br|/p|/div|/tr|/li)[^>]*>", Environment.NewLine, RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
            return text;
        }

        public static string GetFile(Db db, long uid, TextFileTransform.Transform preferred_transform, FormatType format)
        {
            return GetFile(db, uid, format, preferred_transform);
        }
    }

    /// <summary>
    /// The collected text of a file could not be given in the transformed form asked for.
    /// </summary>
    public class TextFileTransformFailedException : Exception
    {
        public TextFileTransformFailedException(string message) : base(message) { }
    }
}
