using System;
using System.Diagnostics;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Xunit;
using Process = System.Diagnostics.Process;

namespace Alvovio.Tests
{
    /// <summary>
    /// The 64-bit native helper IpcClient64.exe that IpcServerWin64 starts beside the exe. The test host
    /// is not the program, so a quiet run of the built Alvovio.exe is started where its build put the helper.
    /// </summary>
    [Collection("App.Current")]
    public class IpcClient64Tests
    {
        [Fact]
        public void QuietRunGetsTheHelpersAnswersForWinFoldersAndProcesses()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Alvovio.csproj")))
                root = root.Parent;
            string evt = Path.Combine(Path.GetTempPath(), "p013_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(evt);
            var start = new ProcessStartInfo("mono", "Alvovio.exe /quite /noup /prod MsftOs /evt \"" + evt + "\"")
            {
                WorkingDirectory = Path.Combine(root.FullName, "bin", "Debug", "net48"), UseShellExecute = false
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process run = Process.Start(start))
            {
                // The program ends only once the helper is shut down.
                bool exited = run.WaitForExit(300000);
                if (!exited)
                    run.Kill();
                Assert.True(exited);

                using (var db = new Db(QuietReport.OpenSaved(evt), new ObjectName("IpcClient64Tests")))
                {
                    // WinFolders: the folders the helper read.
                    Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                        OsVarTbl.Get(db, OsVarTbl.VarType.EnvironmentUser, "UserProfile", string.Empty));

                    // ScProcessAll hands every process to the helper here; the run's own row gets the module count and
                    // the modules of the helper's answer.
                    using (var sql = new Sql(db, ProcessTbl.ToString()))
                    {
                        sql.AddFields(ProcessTbl.ModuleCount_LTH);
                        sql.Where.And(ProcessTbl.ProcessID_LTH, SqlWhere.Operator.EQUAL, run.Id);
                        int modules = Convert.ToInt32(sql.ExecuteRows().Rows[0][0]);
                        Assert.True(modules > 0);
                        using (var moduleRows = new Sql(db, ProcessModuleTbl.ToString()))
                        {
                            moduleRows.AddFields(ProcessModuleTbl.ModuleName_LTH);
                            moduleRows.Where.And(ProcessModuleTbl.ProcessIDFK, SqlWhere.Operator.EQUAL, run.Id);
                            Assert.Equal(modules, moduleRows.ExecuteRows().Rows.Count);
                        }
                    }
                }
            }
        }
    }
}
