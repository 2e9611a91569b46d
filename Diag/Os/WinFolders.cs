/*
 * Collects shell folder paths through the native GetWinFolders command and stores each one as an
 * EnvironmentUser OS variable in the 32-bit view. OnPreCollect fills the list once; Run writes
 * every entry and then the DOS environment view, all inside one transaction.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Diag.Framework.NativeApi;

namespace Alvovio.Diag.Os
{
    public class WinFolders : Alvovio.Help.DC.MultiThreadCollector
    {
        public const String CSIDL_PROGRAM_FILES_COMMON = "CommonProgramFiles";
        public const String CSIDL_PROGRAM_FILES = "ProgramFiles";
        public const String CSIDL_PROGRAM_FILESX86 = "ProgramFilesX86";
        public const String CSIDL_COMMON_APPDATA = "CommonApplicationData";

        List<Framework.NativeApi.Cmd.GetWinFolders.WinFolderInfo> list;

        public override String ProgressOperation
        {
            get { return "WinFoldersDescription_LT"; }
        }

        public override SdCmdTbl.Status Run()
        {
            // One OsVar is reused for every row: type and view are set once and only Name and
            // Value change per folder.
            OsVar item = new OsVar();
            item.VarType = OsVarTbl.VarType.EnvironmentUser; 
            item.SystemView = SystemView.Bit32;

            Sql.TransactionBegin(Db);
            // The list is read below without a null check; OnPreCollect guarantees a non-null
            // list, empty on failure.
            PreCollect();
            
            for (Int32 i = 0; i < list.Count; ++i)
            {
                item.Name = list[i].Name;
                item.Value = list[i].Path;
                item.Write(Db);
            }
            OsDosEnvironment.WriteView(Db, new ObjectName(this));
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.ProgramFinished;
        }

        public override void OnPreCollect()
        {
            if (list == null)
            {
                 Exception exception = null;
                try
                {
                    var winFolders = new Framework.NativeApi.Cmd.GetWinFolders();
                    winFolders.Run(ref list);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                // After a failure or a null result the list becomes empty, so Run writes no folder
                // rows instead of throwing.
                if (list == null)
                {
                    list = new List<Framework.NativeApi.Cmd.GetWinFolders.WinFolderInfo>(0);
                }
                // An empty result without an exception is logged as an error entry; an exception
                // is reported to the database instead. In both cases the list stays empty.
                if ((exception == null) && (list.Count == 0))
                {
                    SdCmdLog = new SdCmdLog(new ObjectName(this),
                                            SdCmdLogTbl.EntryType.SdLogError,
                                            "PreCollect error: No win folders");
                    return;
                }
                if (exception != null)
                {
                    exception.ReportToDb(Db, "PreCollect Exception: ");
                }
            }
        }
    }
}
