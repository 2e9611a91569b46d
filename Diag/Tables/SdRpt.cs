/*
 * Defines the health report row SdRpt, the proactive-service report table and row SdPsRptTbl and
 * SdPsRpt, and the test-row table and row SdRowTbl and SdRow. A report and its test rows share a
 * Source value: Delete removes the SdRow rows with the report's Source, then the report row by its
 * RowId. SdRpt and SdPsRpt carry matching properties and both implement ISdRpt, but read and write
 * different tables. All three row types hold status as SdRptTbl.StatusType, which
 * AreReportsDisplayed tests bitwise for DoNotDisplay.
 */
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The row of SdRptTbl a reporter writes: its status and title, and the SdVarClass row that
    /// holds its report info.
    /// </summary>
    public class SdRpt : TableRow<SdRpt, SdRptTbl>, ISdRpt
    {
        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.ShortNameFK)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.ForProductFK)]
        public string ForProduct { get; set; }

        /// <summary>
        /// Bound to two columns, StatusI and Status_LTHD; Category below is bound to a pair of
        /// columns in the same way.
        /// </summary>
        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.StatusI, SdRptTbl.Fields.Status_LTHD)]
        public SdRptTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.Title_LTHD)]
        public string Title { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.TitleForReporting)]
        public string TitleForReporting { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.CategoryI, SdRptTbl.Fields.Category_LTHD)]
        public CategoryType Category { get; set; }

        [FieldProperty(typeof(SdRptTbl), SdRptTbl.Fields.RptInfoRowId)]
        public long RptInfoRowId { get; set; }

        /// <summary>
        /// The report written for this source, or null when there is none.
        /// </summary>
        public static SdRpt Lookup(Db db, ObjectName source)
        {
            // Filters on Source alone; the third argument of the inherited Lookup is passed as
            // null.
            return Lookup(db, new SqlWhere().And(SdRptTbl.Source, SqlWhere.Operator.Equal, source), null);
        }

        /// <summary>
        /// Deletes the report's row and the test rows written under its source.
        /// </summary>
        public static void Delete(Db db, SdRpt rpt)
        {
            // Test rows are chosen by Source, not by the report's RowId, so every SdRow row with
            // that Source is removed.
            using (var sql = new Sql<SdRowTbl>(db))
            {
                sql.TryDelete(new SqlWhere().And(SdRowTbl.Source, SqlWhere.Operator.Equal, rpt.Source));
            }
            // Each delete runs in its own Sql, which its using block disposes of before the next
            // starts.
            using (var sql = new Sql<SdRptTbl>(db))
            {
                // The report row itself goes by its RowId, so rpt must carry the id of the stored
                // row.
                sql.TryDelete(rpt.RowId);
            }
        }

        /// <summary>
        /// True when a report is to be shown: a row whose status is not marked DoNotDisplay.
        /// </summary>
        public static bool AreReportsDisplayed(Db db)
        {
            // Stops at the first SdRptTbl row whose Status lacks the DoNotDisplay bit; an empty
            // table gives false. Example: one row holding DoNotDisplay and one with no bits set
            // gives true through the second. SdPsRptTbl rows are not checked.
            return LookupList(db).Any(r => (r.Status & SdRptTbl.StatusType.DoNotDisplay) == 0);
        }
    }

    /// <summary>
    /// Reports of the proactive-service reporters, kept apart from SdRptTbl so they are not listed
    /// with the health reports.
    /// </summary>
    public class SdPsRptTbl : Table
    {
        private const string _tableName = "SdPsRptTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Source { get { return new Field(_tableName, Fields.Source); } }
        public static Field ShortNameFK { get { return new Field(_tableName, Fields.ShortNameFK); } }
        public static Field ForProductFK { get { return new Field(_tableName, Fields.ForProductFK); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field Title_LTHD { get { return new Field(_tableName, Fields.Title_LTHD); } }
        public static Field CategoryI { get { return new Field(_tableName, Fields.CategoryI); } }
        public static Field Category_LTHD { get { return new Field(_tableName, Fields.Category_LTHD); } }
        public static Field RptInfoRowId { get { return new Field(_tableName, Fields.RptInfoRowId); } }

        /// <summary>
        /// SdPsRpt binds each column here; unlike SdRpt it has no TitleForReporting. Source and
        /// both FK columns are indexed.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.STR, FieldIndex.Index)]
            Source,
            [FieldEnum(FieldType.STR, FieldIndex.Index)]
            ShortNameFK,
            [FieldEnum(FieldType.STR, FieldIndex.Index)]
            ForProductFK,
            [FieldEnum(FieldType.INT)]
            StatusI,
            [FieldEnum(FieldType.STR)]
            Status_LTHD,
            [FieldEnum(FieldType.STR)]
            Title_LTHD,
            [FieldEnum(FieldType.INT)]
            CategoryI,
            [FieldEnum(FieldType.STR)]
            Category_LTHD,
            [FieldEnum(FieldType.LONG)]
            RptInfoRowId,
        }
    }

    /// <summary>
    /// Mirrors SdRpt against SdPsRptTbl; Status still uses SdRptTbl.StatusType, so both kinds of
    /// report share status values.
    /// </summary>
    public class SdPsRpt : TableRow<SdPsRpt, SdPsRptTbl>, ISdRpt
    {
        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.ShortNameFK)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.ForProductFK)]
        public string ForProduct { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.StatusI, SdPsRptTbl.Fields.Status_LTHD)]
        public SdRptTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.Title_LTHD)]
        public string Title { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.CategoryI, SdPsRptTbl.Fields.Category_LTHD)]
        public CategoryType Category { get; set; }

        [FieldProperty(typeof(SdPsRptTbl), SdPsRptTbl.Fields.RptInfoRowId)]
        public long RptInfoRowId { get; set; }

        /// <summary>
        /// The proactive-service reports written for a product, in the order written.
        /// </summary>
        public static List<SdPsRpt> LookupList(Db db, string productShortName)
        {
            // Builds the query by hand so that AddOrderBy can be set before LookupList runs it.
            // Product names are compared as given, with no case folding.
            var sql = new Sql(db, TableName);
            sql.Where = new SqlWhere().And(SdPsRptTbl.ForProductFK, SqlWhere.Operator.Equal, productShortName);
            sql.AddOrderBy(SdPsRptTbl.RowId);
            return LookupList(sql);
        }
    }

    /// <summary>
    /// One test row of a report: the report's source, the test's status and the SdVarClass row
    /// that holds the test.
    /// </summary>
    public class SdRowTbl : Table
    {
        private const string _tableName = "SdRowTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Source { get { return new Field(_tableName, Fields.Source); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field VarClassRowIdFK { get { return new Field(_tableName, Fields.VarClassRowIdFK); } }

        /// <summary>
        /// Unlike the other tables here, there is no ROWID column, so a test row is found through
        /// Source or VarClassRowIdFK, the two indexed columns.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.STR, FieldIndex.Index)]
            Source,
            [FieldEnum(FieldType.INT)]
            StatusI,
            [FieldEnum(FieldType.STR)]
            Status_LTHD,
            [FieldEnum(FieldType.LONG, FieldIndex.Index)]
            VarClassRowIdFK,
        }
    }

    /// <summary>
    /// Has no RowId property, matching SdRowTbl.
    /// </summary>
    public class SdRow : TableRow<SdRow, SdRowTbl>
    {
        [FieldProperty(typeof(SdRowTbl), SdRowTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdRowTbl), SdRowTbl.Fields.StatusI, SdRowTbl.Fields.Status_LTHD)]
        public SdRptTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SdRowTbl), SdRowTbl.Fields.VarClassRowIdFK)]
        public long VarClassRowId { get; set; }

        public SdRow()
        {
        }

        /// <summary>
        /// Sets every bound column, so a row built here is complete for writing.
        /// </summary>
        public SdRow(ObjectName source, SdRptTbl.StatusType status, long varClassRowId)
        {
            Source = source;
            Status = status;
            VarClassRowId = varClassRowId;
        }
    }
}
