using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Reports
{
    /// <summary>
    /// The order in which a scan's reporters ran, per product: one entry per reporter, written
    /// as one SdVarClass row when the scan ends; the report page sorts its reports by it.
    /// </summary>
    [Serializable]
    public class ReportSequence : DbVarClass<ReportSequence>
    {
        protected override string Dll { get { return "Alvovio.exe"; } }

        public List<Products> SequenceList { get; set; }

        public ReportSequence()
        {
            SequenceList = new List<Products>();
        }
    }

    /// <summary>
    /// One reporter of a product's script and the place it took in the scan.
    /// </summary>
    [Serializable]
    public class Products
    {
        public string ProductName { get; set; }
        public int ReportSeqId { get; set; }
        public string ReportName { get; set; }

        public Products() { }

        public Products(string productName, int reportSeqId, string reportName)
        {
            ProductName = productName;
            ReportSeqId = reportSeqId;
            ReportName = reportName;
        }
    }
}
