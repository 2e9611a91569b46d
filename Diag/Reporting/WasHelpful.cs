/*
 * Records the answers to the questions asked when SymDiag exits in the "washelpful" table: two
 * responses, the component asked about, a free-text comment, and the scanned products with a flag
 * for whether that list could be read. It adds these to the short name and session id from
 * ProductShortName, at JSON version 0.
 */
#region

using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    [ReportTable("washelpful", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties,
        Comment = "Customer response to questions asked when SymDiag exits")]
    public class WasHelpful : ProductShortName
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// The comment uses the Text data type, with no Size, unlike the other string columns.
        /// </summary>
        [ReportColumn("comment", Type = ReportColumn.DataType.Text, Default = ReportColumn.DefaultType.Null,
            Comment = "User comment")]
        public string Comment { get; set; }
        
        /// <summary>
        /// Products has no ReportColumn, so it is not one of the columns declared here.
        /// </summary>
        public List<ProductShortName> Products { get; set; }
        
        [ReportColumn("response", Size = 10, Comment = "User responce to question 1 is: None, Yes, No")]
        [ReportParseForKeyValue]
        public string Response { get; set; }

        [ReportColumn("response2", Size = 10, Comment = "User responce to question 2 is: None, Yes, No")]
        [ReportParseForKeyValue]
        public string Response2 { get; set; }
        
        [ReportColumn("component", Size = 20,
            Comment = "The component about which the question was asked.")]
        [ReportParseForKeyValue]
        public string Component { get; set; }

        /// <summary>
        /// A plain bool, so it reads false when the value is missing.
        /// </summary>
        [ReportColumn("isproductsvalid", Comment = "true if the Db was available when getting the list of scanned products")]
        [ReportParseForKeyValue]
        public bool IsProductsValid { get; set; }
    }
}
