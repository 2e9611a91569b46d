using System;
using System.IO;
using Alvovio.Diag.Framework;
using Db = Alvovio.Diag.Framework.Db;

namespace Alvovio.Help.DC
{
    /// <summary>
    /// Return true to keep the file; the open stream lets the examiner decide from the contents.
    /// </summary>
    public delegate bool FileExaminerFn(IFileInfo info, FileStream contents_stream);

    public interface IFileInfo : IFsObject
    {
        ulong Size { get; set; }
        /// <summary>
        /// The reference to the contents available in the Db. It represents the uid along with the form
        /// that these contents are collected in the Db whether encrypted or not.
        /// </summary>
        /// <example> 2 is the uid along with the forms as described 
        /// 0 -> 2 -> e0x2 -> c0x2
        /// In the case of the directory which saves the path is recorded for the instance. In this case
        /// the value of the ContentsID is set to c0x[uid]
        /// </example>
        long ContentsID { get; set; }
        /// <summary>
        /// The reference to the contents available in the Db. It represents the uid along with the form
        /// that these contents are collected in the Db whether encrypted or not.
        /// </summary>
        /// <example> 2 is the uid along with the forms as described 
        /// 0 -> 2 -> e0x2 -> c0x2
        /// In the case of the directory which saves the path is recorded for the instance. In this case
        /// the value of the ContentsID is set to c0x[uid]
        /// </example>
        long ContentsHtmlID { get; set; }

        FormatType Format { get; set; }
        ContentPart ContentsPart { get; set; }
        string MD5 { get; set; }
        string SHA1 { get; set; }
        string SHA256 { get; set; }
        bool IsProtected { get; set; }
        ExecutableFileType ExeFileType { get; set; }
        SigStatusType SigStatus { get; set; }
        string Extension { get; set; }

        /// <summary>
        /// Contents may sit in the Db, in the archive, or both; AreContentsCollected covers either.
        /// </summary>
        bool AreContentsCollectedInDatabase { get; set; }
        bool IsHtmlContentCollectedInDatabase { get; set; }
        bool AreContentsCollectedInArchive { get; set; }
        bool AreContentsCollected { get; set; }
        IFileVersion Version { get; set; }
        string CollectedText { get; set; }

        /// <summary>
        /// Path of the file inside the output archive; set through SetPathInArchive.
        /// </summary>
        string GetPathInArchive();
        void AddHtml(Db db, Stream htmlStream, Blob.EncodingType streamEncoding);
        /// <summary>
        /// fetch the appropriate date depends upon the input
        /// </summary>
        /// <param name="which">Value indicating the date</param>
        /// <returns>return the appropriate date</returns>
        DateTime GetDate(FileDateType which);
        void Store(Db db);
        void SetPathInArchive(string path);
    }
}
