/*
 * Loads the processes recorded in the scan database into a list for a grid, along with the
 * localized header keys for its columns. The constructor sets the header keys first. It fills the
 * list only when App.Current exists; otherwise the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using CommonDb = Alvovio.Diag.Framework.CommonDb;

namespace Alvovio.Diag.Ui.Net3
{
    [Language.Localize]
    public class LpaProcessVM : UserControlViewModel<LpaProcess>
    {
        public List<LpaProcessItem> LpaProcessList { get; set; }
        public LtString ColProcessIdStr { get; set; }
        public LtString ColProcessStr { get; set; }
        public LtString ColRepStr { get; set; }
        public LtString ColProdNameStr { get; set; }
        public LtString ColCompanyNameStr { get; set; }
        public LtString ColPathStr { get; set; }

        internal LpaProcessVM(LpaProcess lpaProcess) : base(lpaProcess)
        {
            ColProcessIdStr = "PID_LT";
            ColProcessStr = "Process_LT";
            ColRepStr = "Reputation_LT";
            ColProdNameStr = "ProductName_LT";
            ColCompanyNameStr = "CompanyName_LT";
            ColPathStr = "Path_LT";
            LpaProcessList = new List<LpaProcessItem>();
            if (App.Current != null)
                CreateGrid();
        }

        private void CreateGrid()
        {
            using (DbLang dblang = App.Current.Sdb.OpenDbLang())
            {
                // The left joins keep a process row even when its version, reputation or directory
                // data is missing. Only processes with a file id are selected, sorted by
                // lower-cased name and then by Bit_LTH.
                foreach (var row in Sql.ExecuteRows(dblang, "select ProcessTbl.ProcessID_LTH, ProcessTbl.ProcessName_LTH, Bit_LTH, SmrRepTbl.Rep_LTHD, FsFileVersion.ProductName_LTH, FsFileVersion.CompanyName_LTH, FsDirectories.Path_LTH from ProcessTbl left join FsFiles on FsFiles.UID = ProcessTbl.FileIdFK left join FsFileVersion on FsFileVersion.FileUIDFk = FsFiles.UID left join SmrRepTbl on SmrRepTbl.FileIdFK = FsFiles.UID left join FsDirectories on FsDirectories.UID = FsFiles.ParentDirectory_LTH where ProcessTbl.FileIdFK NOT NULL order by lower(ProcessTbl.ProcessName_LTH) asc, ProcessTbl.Bit_LTH asc").Rows.Cast<DataRow>())
                {
                    // Column 0 becomes the integer PID. The display name is the process name
                    // followed by " *" and the Bit_LTH value. The reputation is localized through
                    // dblang.Text with the current Iso, and DBNull values from the left joins turn
                    // into empty strings through ToString.
                    LpaProcessList.Add(new LpaProcessItem(Convert.ToInt32(row.ItemArray[0]), row.ItemArray[1] + " *" +
                        row.ItemArray[2], dblang.Text(row.ItemArray[3].ToString(), App.Current.Iso), row.ItemArray[4].ToString(),
                        row.ItemArray[5].ToString(), row.ItemArray[6].ToString()));
                }
            }
        }
    }
}
