/*
 * Supplies the fixed extra columns a table gets from its ping options. PingColumns gives the full
 * ping column set; otherwise PingFkColumns gives the single ping_id_fk column; otherwise the table
 * gets none. The two column sets are static lists shared by every caller, while the no-option case
 * builds a new empty list each time.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Reporting
{
    public class ReportTableOptions
    {
        static readonly List<ReportColumn> _PingFkColumns = new List<ReportColumn>
                                                               {
                                                                   new ReportColumn("ping_id_fk")
                                                                       {Type = ReportColumn.DataType.Int}
                                                               };
        /// <summary>
        /// Holds six columns: an int id, a Date column, a DateTime column, two strings of size 20
        /// and one string of size 40.
        /// </summary>
        static readonly List<ReportColumn> _PingColumns = new List<ReportColumn>
                                                               {
                                                                   new ReportColumn("ping_id")
                                                                       {Type = ReportColumn.DataType.Int},
                                                                    new ReportColumn("date")
                                                                       {Type = ReportColumn.DataType.Date},
                                                                    new ReportColumn("processed")
                                                                       {Type = ReportColumn.DataType.DateTime},
                                                                    new ReportColumn("sentby_product")
                                                                       {
                                                                           Type = ReportColumn.DataType.String,
                                                                           Size = 20
                                                                       },
                                                                    new ReportColumn("sentby_version")
                                                                       {
                                                                           Type = ReportColumn.DataType.String,
                                                                           Size = 20
                                                                       },
                                                                    new ReportColumn("session")
                                                                       {
                                                                           Type = ReportColumn.DataType.String,
                                                                           Size = 40
                                                                       },
                                                               };
        public static List<ReportColumn> GetFor(ReportTable reportTable)
        {
            // PingColumns is tested first, so it wins when both options are set. For Options =
            // PingFkColumns | InheritProperties (9), 9 & 2 = 0 skips the first test, and 9 & 1 = 1
            // returns the ping_id_fk list.
            if (reportTable.IsOption(ReportTable.OptionsType.PingColumns))
            {
                // The shared list itself is returned, so adding to it would change it for every
                // later caller.
                return _PingColumns;
            }
            if (reportTable.IsOption(ReportTable.OptionsType.PingFkColumns))
            {
                return _PingFkColumns;
            }
            return new List<ReportColumn>();
        }
    }
}
