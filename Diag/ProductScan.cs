/*
 * Holds one scan of a product as a row of SdProdScanTbl, linked to its product row through
 * ProdRowIdFK, and owns the ScriptFile entries that ProductFromXml attaches to it.
 */
using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;
using Alvovio.Help.Globals;


namespace Alvovio.Diag
{
    /// <summary>
    /// Represents a value class for detecting and scanning that gets stored in SD_ProdScanTbl, which is
    /// related to SD_ProdTbl and SD_ProdTimeRunTbl 
    /// </summary>
    public class ProductScan : TableRow<ProductScan, SdProdScanTbl>
    {
        [FieldProperty(typeof(SdProdScanTbl), SdProdScanTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdProdScanTbl), SdProdScanTbl.Fields.ProdRowIdFK)]
        public long ProdRowIdFK { get; set; }

        [FieldProperty(typeof(SdProdScanTbl), SdProdScanTbl.Fields.Title_LTHD)]
        public string Title { get; set; }

        [FieldProperty(typeof(SdProdScanTbl), SdProdScanTbl.Fields.StatusI, SdProdScanTbl.Fields.Status_LTHD)]
        public SdProdScanTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SdProdScanTbl), SdProdScanTbl.Fields.CategoryI, SdProdScanTbl.Fields.Category_LTHD)]
        public ProdScan.CategoryType Category { get; set; }

        public List<ScriptFile> ScriptFileList { get; set; }

        /// <summary>
        /// The list is created here so parsers can add script files without checking for null.
        /// </summary>
        public ProductScan() { ScriptFileList = new List<ScriptFile>(); }

        /// <summary>
        /// Sets the foreign key before the base write so it is stored in the row, then writes each
        /// script file with the product key, this row's RowId as read after the base write, and the
        /// given product name.
        /// </summary>
        public void Write(Db db, long prodRowIdFK, string forProduct)
        {
            ProdRowIdFK = prodRowIdFK;
            base.Write(db);

            foreach (ScriptFile s in ScriptFileList)
            {
                s.Write(db, prodRowIdFK, RowId, forProduct);
            }
        }

        public static void SetToRun(Db db, long productRowId, ProdScan.CategoryType category)
        {
        }

        public static void UpdateStatus(Db db, long scanId, SdProdScanTbl.StatusType scanStatus)
        {
        }
    }
}
