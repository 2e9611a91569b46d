/*
 * Reports a proactive service score for a product to the "psscore" table. The row holds the
 * service type, a numeric score and free-form name/value pairs.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    [ReportTable("psscore", IsForLuna = true,
        Options =
            ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties,
        Comment = "The Proactive Service Score")]
    public class PsScore : ProductShortName
    {
        [ReportColumn("type", Size = 20,
            Comment = "The type of proactive service this is, such as ProtectionOverview, BcsPremier")]
        public string Type { get; set; }

        [ReportColumn("score", Comment = "The score of the proactive service")]
        public double Score { get; set; }

        /// <summary>
        /// AdditionalData has no ReportColumn, so it is not one of the columns declared here.
        /// </summary>
        public List<Framework.NameValuePair> AdditionalData { get; set; }

        public override int CurrentJsonVersion
        {
            // New instances are stamped with version 2 through the base constructor.
            get { return 2; }
        }

        public override int[] SqlTelemetryParsedVersions
        {
            // Overrides the base default of {0}, so pings at versions 0, 1 and 2 are all listed.
            get { return new [] {0, 1, 2}; }
        }
    }
}
