/*
 * Describes how one collected text file is displayed and decides whether a given file qualifies
 * for that display.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using DC = Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    public class ViewTextFile : ViewSingleFile, IFontForDisplay
    {
        public FormatType Format { get; set; }
        public DisplayFont DisplayFont { get; set; }

        public override string DisplayedBy { get { return "SdvData.TextFile"; } }

        /// <summary>
        /// If this is not empty, then the contents will only be collected if 
        /// the file name matches this string
        /// </summary>
        public string IfNameMatches { get; set; }

        public ViewTextFile() : base()
        {
            Source = new ObjectName();
        }

        /// <summary>
        /// Null info never matches, and uncollected contents never match. When IfNameMatches is
        /// set, either the long or the short name must equal it ignoring case, so "README.TXT"
        /// matches "readme.txt".
        /// </summary>
        public bool Matches(FileInfo info)
        {
            if (info == null) return false;

            if (string.IsNullOrEmpty(IfNameMatches))
                return info.AreContentsCollected;

            return (IfNameMatches.Equals(info.Name, StringComparison.InvariantCultureIgnoreCase) ||
                IfNameMatches.Equals(info.ShortName, StringComparison.InvariantCultureIgnoreCase)) &&
                info.AreContentsCollected;
        }
    }
}
