/*
 * Collects a product's shared data folder and a set of binary files from its install directory,
 * both located by the current Selsarex product GUID. A ScDirs command runs first and a
 * ScBinaryFiles command second, each directly under this collector's name. Their two statuses are
 * merged so that a directory failure takes precedence. Any exception is reported and mapped to
 * Incompatible.
 */
using System;
using Alvovio.Diag.Database.Reports.DownloadUpdate;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class ScSelsarexStandardData : Collector
    {
        public override SdCmdTbl.Status Run()
        {
            try
            {
                string siloId = ProductSettingsFactory.CurrentSelsarexProdBuildSetting.Prod_GUID;
                // A missing GUID only logs a warning; collection still proceeds with the GUID
                // inserted into every path below.
                if (string.IsNullOrEmpty(siloId))
                {

                    base.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.ScriptWarn,
                        "ScSelsarexStandardData : siloId not found."));

                    //Return success so that the entire report doesn't fail.
                }

                var binaryDirectories = new ScDirs {Name = base.Name};

                // DirCollectorAll with CollectFiles gathers the directory together with its files,
                // and Env expansion resolves the %CommonApplicationData% token.
                var directorySelsarexStandardData = new ScDir
                    {Collect = CollectType.DirCollectorAll, 
                        CollectFiles = true, 
                        ExpandBy = ExpandBy.Env, 
                        SystemView = SystemView.Default,
                        Path = @"%CommonApplicationData%\Selsarex\" + siloId}
                        ;

                binaryDirectories.Items.Add(directorySelsarexStandardData);
                binaryDirectories.DirectCmd(new ObjectName(this), base.Name, this);
                // The directory status is saved now because the same ScDirs object is not
                // consulted again.
                SdCmdTbl.Status dirStatus = binaryDirectories.CmdStatus;

                var binaryfiles = new ScBinaryFiles {Name = base.Name};

                // With RegFileName expansion, the part between the % signs is a registry path
                // ending in INSTALLDIR under PathExpansionMap, and the file pattern follows it.
                var binaryfile2 = new ScBinaryFile
                    {ExpandBy = ExpandBy.RegFileName, SystemView = SystemView.Default,
                        Path = @"%HKLM\Software\Selsarex\" + siloId + @"\Common Client\PathExpansionMap\INSTALLDIR%\*.dat",
                    };
                binaryfiles.Items.Add(binaryfile2);

                var binaryfile3 = new ScBinaryFile
                {
                    ExpandBy = ExpandBy.RegFileName,
                    SystemView = SystemView.Default,
                    Path =
                        @"%HKLM\Software\Selsarex\" + siloId + @"\Common Client\PathExpansionMap\INSTALLDIR%\ccGEvt\Global\*.dat",
                };
                // Together these five items cover *.dat at the install root and in ccGEvt\Global,
                // ccGLog and Jobs, plus *.bak at the root.
                binaryfiles.Items.Add(binaryfile3);

                var binaryfile4 = new ScBinaryFile
                {
                    ExpandBy = ExpandBy.RegFileName,
                    SystemView = SystemView.Default,
                    Path =
                        @"%HKLM\Software\Selsarex\" + siloId + @"\Common Client\PathExpansionMap\INSTALLDIR%\ccGLog\*.dat",
                };
                binaryfiles.Items.Add(binaryfile4);

                var binaryfilejobs = new ScBinaryFile
                {
                    ExpandBy = ExpandBy.RegFileName,
                    SystemView = SystemView.Default,

                    Path = @"%HKLM\Software\Selsarex\" + siloId + @"\Common Client\PathExpansionMap\INSTALLDIR%\Jobs\*.dat",
                };
                binaryfiles.Items.Add(binaryfilejobs);

                var binaryfileplugins = new ScBinaryFile
                {
                    ExpandBy = ExpandBy.RegFileName,
                    SystemView = SystemView.Default,

                    Path =
                        @"%HKLM\Software\Selsarex\" + siloId + @"\Common Client\PathExpansionMap\INSTALLDIR%\*.bak",
                };
                binaryfiles.Items.Add(binaryfileplugins);

                binaryfiles.DirectCmd(new ObjectName(this), base.Name, this);

                // When the statuses differ, at least one is not Success, so one of the returns
                // below fires. For example, a directory Success with a file CommandFailure returns
                // CommandFailure, while a directory Incompatible with a file CommandFailure
                // returns Incompatible.
                var allStatuses = dirStatus == binaryfiles.CmdStatus;
                if (allStatuses == false)
                {
                    if (dirStatus != SdCmdTbl.Status.Success)
                        return dirStatus;

                    if (binaryfiles.CmdStatus != SdCmdTbl.Status.Success)
                        return binaryfiles.CmdStatus;
                }

                // Reached only when both statuses are equal, so this value stands for both
                // commands.
                return dirStatus;
            }
            catch (Exception e)
            {
                // A failure anywhere in this method is reported to the database and returned as
                // Incompatible rather than CommandFailure.
                e.ReportToAlvovio(base.Db);

                return SdCmdTbl.Status.Incompatible;
            }
        }
    }
}
