using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// The file kinds a report part can be saved or opened as.
    /// </summary>
    [Flags]
    public enum SaveFormats
    {
        None = 0,
        WordDoc = 1,
        AllFiles = 2,
    }

    /// <summary>
    /// A save format; FilterString gives the file dialog filter of the given formats.
    /// </summary>
    public class SaveFormat
    {
        public SaveFormats Formats { get; set; }

        public SaveFormat(SaveFormats formats)
        {
            Formats = formats;
        }

        public static string FilterString(SaveFormats formats)
        {
            var filters = new List<string>();
            if ((formats & SaveFormats.WordDoc) != 0)
                filters.Add("Word Document (*.docx)|*.docx");
            if ((formats & SaveFormats.AllFiles) != 0)
                filters.Add("All Files (*.*)|*.*");
            return String.Join("|", filters);
        }
    }
}
