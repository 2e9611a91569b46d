/*
 * Points FileScanner at Chrome's Default profile folder under local application data, and yields
 * nothing when that folder is absent. Because that path ends with "Default", the exclusion rule
 * applies there, and only files whose names end with an IncludeFileList entry are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class ChromeHistoryScanner : FileScanner
    {
        public ChromeHistoryScanner()
        {
            IncludeFileList = new List<string>()
            {
                "Visited Links",
                "Current Tabs",
                "Last Tabs",
                "Top Sites",
                "History Provider Cache",
                "Network Action Predictor"
            };

            // For example, "...\Default\Visited Links" is kept while "...\Default\Cookies" is
            // skipped, because the folder matches this entry and only listed files survive.
            ExcludeFolderList = new List<string>() { "Default" };
        }

        protected override IEnumerable<string> GetFolders()
        {
            string chromeFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Google\Chrome\User Data\Default");

            if (!Directory.Exists(chromeFolder))
                yield break;

            //Chrome Folder Exists.
            yield return chromeFolder;
        }
    }
}
