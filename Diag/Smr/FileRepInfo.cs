/*
 * Sends one reputation ping per file whose status source is an LPA test. Pings first reads those
 * file ids. For each id it runs a joined query over the LP file, reputation and file tables, and
 * hands the first row's five columns to an LpaFileRep, which sends them. Any exception ends the
 * loop and is reported to the developer rather than passed to the caller.
 */
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using db = Alvovio.Diag.Framework.Db;

namespace Alvovio.Diag.Smr
{
    internal class FileRepInfo
        {
            private Db _Db;

            internal FileRepInfo(Db db)
            {
                _Db = db;
            }

            internal void Pings()
            {
                try
                {
                    List<long> fileIds = GetFileIds();
                foreach (var fileId in fileIds)
                {
                    PingInfo(fileId);
                }
            }
            catch (System.Exception ex)
            {
                // Pings already sent for earlier ids stay sent; ids after the failing one are
                // skipped.
                ex.ReportTo(Help.ReportException.To.Developer);
            }
        }

        private int CntOfFilesWithLpaTests()
        {
            var sql = new Sql<SmrLpFileTbl>(_Db);
                sql.Where.And(SmrLpFileTbl.SourceStatusI, SqlWhere.Operator.Equals, (int)SmrLpFileTbl.StatusSourceType.LpaTest);
                return sql.RowCount();
            }

            private void PingInfo(long fileId)
            {
                var sql = new Sql<SmrLpFileTbl>(_Db);
                    sql.AddFields(SmrRepTbl.RepValue, FsFiles.SHA256_LTH, SmrRepTbl.Rep_LTHD, SmrLpFileTbl.Score_LTH, SmrLpFileTbl.Status_LTHD);
                    sql.Join(SqlInst.JoinType.Inner, SmrRepTbl.FileIdFK, SmrLpFileTbl.FileIdFK);
                    sql.Join(SqlInst.JoinType.Inner, FsFiles.UID, SmrLpFileTbl.FileIdFK);
                    sql.Where.And(SmrLpFileTbl.FileIdFK, SqlWhere.Operator.Equals, fileId);

                    DataTable results = sql.ExecuteRows();

                    // Rows[0] relies on both inner joins matching. If a file has no reputation or
                    // file row, no rows come back, the indexer throws, and Pings catches it.
                    DataRow row = results.Rows[0];

                    // The column order in AddFields sets the argument order here: reputation
                    // value, SHA-256, reputation status, score and final status.
                    LpaFileRep repInfo = new LpaFileRep(
                        row.ItemArray[0].ToString(),
                        row.ItemArray[1].ToString(),
                        row.ItemArray[2].ToString(),
                        row.ItemArray[3].ToString(),
                        row.ItemArray[4].ToString());
                    repInfo.Send();
            }

            private List<long> GetFileIds()
            {
                var retVal = new List<long>();

                var sql = new Sql<SmrLpFileTbl>(_Db);
                sql.AddField(SmrLpFileTbl.FileIdFK);
                sql.Where.And(SmrLpFileTbl.SourceStatusI, SqlWhere.Operator.Equals, (int)SmrLpFileTbl.StatusSourceType.LpaTest);

                var results = sql.ExecuteRows();
                foreach (DataRow row in results.Rows)
                {
                    // The id is converted through its string form. A database null gives an empty
                    // string, and Convert.ToInt64 throws on it.
                    var item = Convert.ToInt64(row.ItemArray[0].ToString());
                    retVal.Add(item);

                }

                return retVal;
            }
        public bool ArePingsSent(db db) => DbVar.Get(db, "star.send.pings", true);
    }
}
