/*
 * Registers the diagnostic tool's views in the user database. These include named views placed at
 * tree paths and grid views over the command, command-log and view tables. All writes happen
 * inside one transaction opened on a fresh connection. Registry views are added only on Windows.
 * The grid views are ordered queries, so the newest commands and log entries appear first.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.Startup;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag
{
    public class SdbViews : ICreateSdbViews
    {
        public void Create()
        {
            using (var db = Globals.UserSdb.Current.OpenDb())
            {
                // The writes are grouped in a transaction that ends after the last helper call. If
                // a write throws, TransactionEnd is not reached.
                Sql.TransactionBegin(db);
                var objName = new ObjectName(this);

                // One view name may be written under several paths, such as SdvData.FileExp and
                // SdvData.FilePermissions below, giving each a separate tree entry.
                new ScView("SdvData.CollectedFiles",objName, @"\\\CollectedFiles_LT\All_LT").Write(db);
                new ScView("SdvData.FileExp", objName, @"\FileExplorer_LT").Write(db);
                new ScView("SdvData.FileExp", objName, @"\FileExplorer_LT\AllExaminedFiles_LT").Write(db);
				new ScView("SdvData.MissingFiles", objName, @"\FileExplorer_LT\FilesNotFound_LT").Write(db);
                new ScView("SdvData.FilePermissions", objName, @"\FileExplorer_LT\FilesWithPermissions_LT").Write(db);
                new ScView("SdvData.FilePermissions", objName, @"Permissions_LT\FilePermissions_LT").Write(db);
                
                // Registry explorer and permission views only make sense on the Windows code
                // platform.
                if (Globals.OsProperties.Current.CodePlatform == PlatformId.Windows)
                {
					new ScView("SdvData.RegExp", new ObjectName(this), @"\RegExplorer_LT").Write(db);
                    new ScView("SdvData.RegExp", new ObjectName(this), @"\RegExplorer_LT\AllExaminedRegistry_LT").Write(db);
                    new ScView("SdvData.MissingRegistry",objName, @"\RegExplorer_LT\MissingRegistry_LT").Write(db);
                    new ScView("SdvData.RegistryPermissions", objName, @"\RegExplorer_LT\RegistryWithPermissions_LT").Write(db);
                    new ScView("SdvData.RegistryPermissions", objName, @"Permissions_LT\RegistryPermissions_LT").Write(db);
                }

				BrileRoCmds(db);
				BrileRoCmdsLog(db);
				BrileRoViews(db);
		        BrileRoTopCmds(db);

                Sql.TransactionEnd(db);
            }
        }
		
		private void BrileRoCmds(Db db)
		{
			var sql = new Sql(db, SdCmdTbl.ToString());

			// The run-status column is shown under the name RunStatus_LTHD.
			var runStatus = SdCmdTbl.RunStatus_LTH;
			runStatus.NewName = "RunStatus_LTHD";
			sql.AddFields(SdCmdTbl.StartTime_LTH, SdCmdTbl.EndTime_LTH, runStatus, SdCmdTbl.Source_LTH);
			// Newest start first, with ties broken by the newer end time.
			sql.AddOrderBy(SdCmdTbl.StartTime_LTH, Framework.Sql.OrderBy.Desc);
			sql.AddOrderBy(SdCmdTbl.EndTime_LTH, Framework.Sql.OrderBy.Desc);
			new ScGridView(sql, new ObjectName(this), @"DataByApplication_LT\Alvovio_LT\Alvovio Diagnostic Tool\Cmds_LT").Write(db);
		}

        private void BrileRoTopCmds(Db db)
        {
            var sql = new Sql(db);
            // Duration is the difference of the two times as Unix seconds via SQLite
            // strftime('%s'). A start at 10:00:00 and an end at 10:00:07 gives 7. Only the 50
            // longest commands are kept.
            sql.SelectStr = "SELECT (strftime('%s',EndTime_LTH) - strftime('%s',StartTime_LTH)) as Secs_LTH, source_lth from sdcmdtbl order by Secs_LTH desc limit 50";
            new ScGridView(sql, new ObjectName(this), @"DataByApplication_LT\Alvovio_LT\Alvovio Diagnostic Tool\TopCmdsBySecs_LT").Write(db);
        }

		private void BrileRoCmdsLog(Db db)
		{
			var sql = new Sql(db, SdCmdLogTbl.ToString());
			sql.AddFields(SdCmdLogTbl.Time_LTH, SdCmdLogTbl.Source_LTH, SdCmdLogTbl.EntryType_LTH, SdCmdLogTbl.Entry_LTH);
			// Newest log entries are listed first.
			sql.AddOrderBy(SdCmdLogTbl.Time_LTH, Framework.Sql.OrderBy.Desc);
			new ScGridView(sql, new ObjectName(this), @"DataByApplication_LT\Alvovio_LT\Alvovio Diagnostic Tool\CmdsLog_LT").Write(db);
		}

		private void BrileRoViews(Db db)
		{
			var sql = new Sql(db, SdViewPathTbl.ToString());

			// The inner join pairs each view path with its view row through ViewRowIdFK, so paths
			// without a matching view are left out. Results are sorted by path.
			sql.SelectStr = @"select 
                    SdViewPathTbl.Path as ViewPath_LT, 
                    DisplayedBy as DisplayedBy_LT, 
                    Source as ViewsSource_LT,
                    XmlType as XmlType_LT, 
                    XmlAssembly as XmlAssembly_LT,
                    XmlObject as XmlObject_LT
                from SdViewPathTbl
                join SdViewTbl on SdViewTbl.RowId = SdViewPathTbl.ViewRowIdFK
                Order by SdViewPathTbl.Path asc";

			new ScGridView(sql, new ObjectName(this), @"DataByApplication_LT\Alvovio_LT\Alvovio Diagnostic Tool\Views_LT").Write(db);
		}
    }
}
