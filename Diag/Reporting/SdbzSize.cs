/*
 * Keeps an sdbz file size given as a decimal string and derives from it the byte count and a
 * whole-megabyte count for the "sdbz" table.
 */
using System;

namespace Alvovio.Diag.Reporting
{
    [ReportTable("sdbz", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties)]
    public class SdbzSize : JsonPingVersion
    {
        private string _SizeInBytes;

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        [ReportParseForKeyValue]
        public string SizeInBytes
        {
            get { return _SizeInBytes; }
            // The raw string is stored before parsing, so it is kept even if conversion throws. A
            // null or empty value leaves Size and SizeMb unchanged. Text that is not a number
            // throws FormatException, and a number too large for a long throws OverflowException.
            set
            {
                _SizeInBytes = value;

                if (!String.IsNullOrEmpty(value))
                {
                    Size = Convert.ToInt64(value);
                    if (Size != null)
                    {
                        // Divides by 1,048,576 and rounds to even: "5000000" gives 4.77, so SizeMb
                        // is 5, while "2621440" (exactly 2.5) gives 2.
                        SizeMb = (long)Math.Round((double)Size / (1024.0 * 1024.0), 0);
                    }
                }
            }
        }

        [ReportColumn("size", Default = ReportColumn.DefaultType.Null)]
        public long? Size { get; set; }

        [ReportColumn("size_mb", Default = ReportColumn.DefaultType.Null)]
        public long? SizeMb { get; set; }
    }
}
