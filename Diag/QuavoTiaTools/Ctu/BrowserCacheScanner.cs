/*
 * Turns the cache files reported by the attached BrowserGeneric into cleanup file items. Each item
 * carries the scanner's Location and Selection and the file's size at the moment it is yielded.
 * Setting Location or Selection also copies the value onto the Browser, if one is attached.
 */
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class BrowserCacheScanner : ICleanupItemScanner
    {
        public string location;
        public string selection;

        public BrowserGeneric Browser { get; set; }
        
        public string Location
        {
            get
            {
                return location;
            }

            set
            {
                location = value;
                // Values are forwarded only while a Browser is attached, so a Browser assigned
                // after these setters keeps its own Location.
                if (Browser != null)
                {
                    Browser.Location = location;
                }
            }
        }

        public string Selection
        {
            get
            {
                return selection;
            }

            set
            {
                selection = value;
                if (Browser != null)
                {
                    Browser.Selection = selection;
                }
            }
        }

        public IEnumerable<CtuCleanupItem> Scan()
        {
            // Throws if Browser is null. Each file is measured as it is yielded, and one that
            // vanished mid-scan is skipped.
            foreach (string file in Browser.GetCacheFiles())
            {
                long size;
                try
                {
                    // Size is read when the item is produced, not when the Browser listed the
                    // file.
                    size = new FileInfo(file).Length;
                }
                catch (FileNotFoundException)
                {
                    continue;
                }
                yield return new CtuCleanupFileItem
                {
                    Location = Location,
                    Selection = Selection,
                    Path = file,
                    Size = size
                };
            }
        }
    }

}
