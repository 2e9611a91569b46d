/*
 * Runs a load-point scan as a fixed series of collection stages and then registers grid and text
 * views over the rows those stages wrote. Scan sets the order: the load-point, Program Files and
 * user-listed stages run only when their LpSettings flags are selected, while drive autorun.inf
 * collection, registry collection, script enabling and the script run always follow. The
 * reputation and test stages run only when the reputation database is reported available, and a
 * status record and the views come last. SmrProgramList is filled by ScanLP and read by
 * WriteSmrList, and _Progress and _Bw come from the base class. Most helpers open their own Db
 * from App.Current.Sdb and wrap their writes in TransactionBegin/TransactionEnd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using Microsoft.Win32;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Views;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.DC.OS.Files;
using Alvovio.Help.DC.OS.Files.Win;
using HashAlgorithm = Alvovio.Diag.Framework.Win.SMR.HashAlgorithm;
using FileInfo = Alvovio.Diag.Os.FileInfo;
using DirectoryInfo = Alvovio.Diag.Os.DirectoryInfo;
using Path = System.IO.Path;


namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// The scan type is fixed to SmrType.Lpa through the base constructor, and the Settings object
    /// decides which optional stages Scan runs.
    /// </summary>
    public class SmrScanLP : SmrScan
    {
        /// <summary>
        /// Scan reads this field only while it runs, so a Settings object assigned before Scan
        /// starts is the one that takes effect.
        /// </summary>
        private LpSettings _LpSettings;
        /// <summary>
        /// The setter accepts any value, including null. A null here makes the first flag read
        /// inside Scan's try block throw, and the general catch logs it as a failed scan.
        /// </summary>
        public LpSettings Settings
        {
            get { return _LpSettings; }
            set { _LpSettings = value; }
        }

        /// <summary>
        /// New instances get a fresh LpSettings with only ScanLP switched on here; every other flag
        /// keeps whatever default LpSettings gives it.
        /// </summary>
        public SmrScanLP()
            : base(SmrType.Lpa)
        {
            _LpSettings = new LpSettings();
            _LpSettings.ScanLP.IsSelected = true;
        }

        /// <summary>
        /// Runs every stage in order and calls CheckForCancel between stages so that a pending
        /// cancel is noticed at stage boundaries rather than only at the end.
        /// </summary>
        protected override void Scan()
        {
            // The instance is created with the scan type and a fresh id from NewScanGuid before
            // anything is logged, and it is not kept.
            new PingStart(SmrType.Lpa, NewScanGuid());

            // A single ObjectName is shared by every log entry of this run, so all entries carry
            // the same source.
            ObjectName objectName = new ObjectName();

            Log(objectName, SdCmdLogTbl.EntryType.Information, "Starting LPA Scan.");

            try
            {
                // The result is ignored here and the call is repeated before the reputation
                // stages, so the decision uses the availability as it stands after collection.
                UpdateIsRepDbAvailable();
                CheckForCancel();

                //Load Point or Select
                if (_LpSettings.ScanLP.IsSelected)
                {
                    Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function ScanLP()");
                    ScanLP(objectName);
                    CheckForCancel();
                }

                //Program Files
                if (_LpSettings.ScanProgramFiles.IsSelected)
                {
                    Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function ScanProgramFilesDir()");
                    ScanProgramFilesDir();
                    CheckForCancel();
                }

                //Select additional directories and files
                if (_LpSettings.ScanAdditional.IsSelected)
                {
                    Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function ScanSpecified()");
                    ScanSpecified();
                    CheckForCancel();
                }

                // Drive autorun collection has no settings flag and runs on every scan.
                Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function CollectAutoRuns()");
                CollectAutoRuns();
                CheckForCancel();


                Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function LpaRegistry().Collect()");
                // The registry collector adds its messages to the shared _SmrMessageList.
                new LpaRegistry(_Progress).Collect(_SmrMessageList);
                CheckForCancel();

                // Scripts are enabled before the script engine starts, so the AutoRun script and
                // any product policy scans enabled here are in place for that run.
                EnableScripts();

                Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: Running EP data collection");
                ScriptEngine.Current.Start(false);
                CheckForCancel();


                // Reputation collection and the per-file tests run only when this second
                // availability check returns true; otherwise the scan ends as NeedReputation.
                if (UpdateIsRepDbAvailable())
                {
                    CheckForCancel();
                    Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function SmrLpRep().Collect()");
                    // The proxy configuration from SmrSetting is passed so that reputation
                    // collection uses the same proxy settings as the rest of the SMR code.
                    new SmrLpRep(_Progress).Collect(SmrSetting.Proxy.GetProxyConfig());
                    CheckForCancel();
                    Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function SmrLpTest().Test()");
                    new SmrLpTest(_Progress).Test();
                    CheckForCancel();
                }

                // The status follows the static IsRepDbAvailable flag: true gives Completed and
                // Online, false gives NeedReputation and Offline.
                LpaStatus.StatusType status = SmrScanBase.IsRepDbAvailable ? LpaStatus.StatusType.Completed : LpaStatus.StatusType.NeedReputation;
                Alvovio.Diag.Reporting.RepOnlineStatus repOnlineStatus = (status == LpaStatus.StatusType.Completed) ? Reporting.RepOnlineStatus.Online : Reporting.RepOnlineStatus.Offline;
                Log(objectName, SdCmdLogTbl.EntryType.Information, "LPA scan: function LpaStatus().Save()");
                new LpaStatus().Save(status, repOnlineStatus);

                // Views are written only after all data stages, so they are registered over tables
                // that have already been filled.
                AddLpaViewerViews();
                CheckForCancel();
            }
            catch (OperationCanceledException)
            {
                // A cancellation is logged as Caution and rethrown, so the caller sees the cancel
                // and the final "complete" entry below is not written.
                Log(objectName, SdCmdLogTbl.EntryType.Caution, "LPA scan canceled");
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is reported, logged as an error and then swallowed, so Scan
                // returns normally and still writes the "complete" entry.
                Log(ex);
                Log(objectName, SdCmdLogTbl.EntryType.Error, "LPA was not completed successfully.");
            }

            // Reached after a successful run or after a non-cancel failure.
            Log(objectName, SdCmdLogTbl.EntryType.Caution, "LPA scan is complete.");
        }

        /// <summary>
        /// Opens the user database from Globals.UserSdb rather than App.Current.Sdb. When
        /// ScanProduct is selected, it enables the LpaBasePolicy scans for each of the five product
        /// names that SdProd reports as installed.
        /// </summary>
        private void EnableScripts()
        {
            //Enable signature and reputation
            using (Db db = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
            {
                if (_LpSettings.ScanProduct.IsSelected)
                {
                    if (SdProd.IsInstalled(db, SdProd.ProductShortName.Endpoint.ToString()))
                    {
                        SdProdScan.EnableProductScans(db, ProdScan.CategoryType.LpaBasePolicy, SdProd.ProductShortName.Endpoint.ToString());
                    }

                    if (SdProd.IsInstalled(db, SdProd.ProductShortName.Corporate.ToString()))
                    {
                        SdProdScan.EnableProductScans(db, ProdScan.CategoryType.LpaBasePolicy, SdProd.ProductShortName.Corporate.ToString());
                    }

                    if (SdProd.IsInstalled(db, SdProd.ProductShortName.SSHD.ToString()))
                    {
                        SdProdScan.EnableProductScans(db, ProdScan.CategoryType.LpaBasePolicy, SdProd.ProductShortName.SSHD.ToString());
                    }

                    if (SdProd.IsInstalled(db, SdProd.ProductShortName.SMG.ToString()))
                    {
                        SdProdScan.EnableProductScans(db, ProdScan.CategoryType.LpaBasePolicy, SdProd.ProductShortName.SMG.ToString());
                    }

                    if (SdProd.IsInstalled(db, SdProd.ProductShortName.SDSCAN.ToString()))
                    {
                        SdProdScan.EnableProductScans(db, ProdScan.CategoryType.LpaBasePolicy, SdProd.ProductShortName.SDSCAN.ToString());
                    }
                }

                // The AutoRun script is enabled under the Endpoint product name on every call,
                // whether or not ScanProduct is selected and whether or not that product is
                // installed.
                new ScriptFile("EPClient.dll", "Alvovio.Diag.Products.Scripts.AutoRunBP.xaml").Enable(db, SdProd.ProductShortName.Endpoint.ToString(), ProdScan.CategoryType.AutoRun);
            }
        }

        /// <summary>
        /// Opens its own short-lived Db for each entry instead of using the caller's handle, so it
        /// can be called from any stage.
        /// </summary>
        private void Log(ObjectName objectName, SdCmdLogTbl.EntryType errType, string message)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                new CmdLogEntry(objectName, errType, message).Write(db);
            }
        }

        /// <summary>
        /// Uses the exception-reporting extension on a freshly opened Db. Callers use it to record
        /// a failure and then carry on.
        /// </summary>
        private void Log(Exception ex)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                ex.ReportToAlvovio(db);
            }
        }

        /// <summary>
        /// Fills SmrProgramList and then runs the service, process, Windows-folder and file
        /// collection stages. Each stage is guarded by _Bw.CommandCancellationPending, so a cancel
        /// quietly skips the remaining stages and Scan's next CheckForCancel handles it.
        /// </summary>
        private void ScanLP(ObjectName source)
        {
            using (new ErrorSuppressor())
            {
                try
                {
                    // ErrorSuppressor is held only around the search. If the search throws, the
                    // error is logged and SmrProgramList keeps whatever it held before, which
                    // WriteSmrList then writes.
                    SmrProgramList = Smr.FindLoadpoints();
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }

            if (!_Bw.CommandCancellationPending)
            {
                // Must run before CollectServiceRegKey, because WriteLPService finds the file that
                // belongs to each service through the SmrSideEffect rows written here.
                WriteSmrList("FindLP");
            }
            if (!_Bw.CommandCancellationPending)
            {
                CollectServiceRegKey();
            }

            if (!_Bw.CommandCancellationPending)
            {
                CollectServices(source);
            }

            if (!_Bw.CommandCancellationPending)
            {
                CollectProcesses(source);
            }

            if (!_Bw.CommandCancellationPending)
            {
                CollectWinDirs();
            }

            if (!_Bw.CommandCancellationPending)
            {
                // Only the constructor is called and the instance is discarded, so any work
                // CollectFiles does happens in that constructor.
                new CollectFiles();
            }
        }

        /// <summary>
        /// Writes one SmrLpFile row per usable load point inside a single transaction. It updates
        /// the collected file with its MD5, SHA-256 and signature status and adds one SmrSideEffect
        /// row per side effect. A failure on one program is reported and the loop moves on to the
        /// next.
        /// </summary>
        private void WriteSmrList(string status)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileInfoCollector collector = new FileInfoCollector(db);
                db.TransactionBegin();

                if (_Progress != null)
                {
                    // Progress is sized to the full list, and the increment comes before any skip,
                    // so skipped programs still advance the bar.
                    _Progress.Reset(ProgressModeType.Additive, "WritingLoadPointFiles_LT", Convert.ToInt32(SmrProgramList.Count));
                }

                foreach (SmrProgram smrProgram in SmrProgramList)
                {
                    if (_Progress != null)
                    {
                        _Progress.Increment(smrProgram.Target);
                    }

                    // Programs of type SignatureNot produce no rows at all.
                    if (smrProgram.Type == ProgramType.SignatureNot)
                    {
                        continue;
                    }
                    try
                    {
                        SmrFileTarget file = smrProgram.AsFileTarget();
                        // MD5 acts as the gate: when hashing fails, ConvertHash returns an empty
                        // string and the program is skipped before any file info is collected.
                        string md5 = ConvertHash(HashAlgorithm.Md5, file);

                        if (string.IsNullOrEmpty(md5))
                        {
                            continue;
                        }

                        string name = Path.GetFileName(smrProgram.Target);
                        // A returned id of 0 means no file record was made, and nothing is written
                        // for that program.
                        long fileUid = collector.CollectFileInfo(smrProgram.Target, SystemView.Native);

                        if (fileUid == 0)
                        {
                            continue;
                        }

                        // The SHA-256 is not checked, so a failed second hash is stored as an
                        // empty string alongside a valid MD5.
                        string strSHA256 = ConvertHash(HashAlgorithm.Sha256, file);

                        if (fileUid == 0) { continue; }
                        SigStatusType sigStatus = VerifySig.CheckFile(smrProgram.Target);
                        SmrLpFile smrLpFile = new SmrLpFile(fileUid, name, smrProgram.Type);
                        smrLpFile.Write(db);
                        collector.UpdateCollectFile(fileUid, md5, strSHA256, sigStatus);

                        // Each side effect is stored against fileUid with its target and its type
                        // name as text; WriteLPService later searches these targets by registry
                        // path.
                        foreach (Framework.Win.SMR.SmrSideEffect smrSideEffect in smrProgram.GetSideEffects())
                        {
                            if (fileUid == 0)
                            {
                                continue;
                            }
                            new Diag.Tables.SmrSideEffect(fileUid, smrSideEffect.Target, smrSideEffect.Type.ToString()).Write(db);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ReportTo(ReportException.To.EventLogAndFile, db);
                        continue;
                    }
                }

                db.TransactionEnd();
            }
        }

        /// <summary>
        /// Collects service ImagePath values through one RegistryCollector in the native view and,
        /// on a 64-bit OS, a second time in the Native64on32 view.
        /// </summary>
        private void CollectServiceRegKey()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                RegistryCollector reg = new RegistryCollector(db, _Bw);
                CollectServiceRegKey(db, reg, SystemView.Native);

                if (App.Current.Architecture == SdOs.OsArchitecture.Bit64)
                {
                    CollectServiceRegKey(db, reg, SystemView.Native64on32);
                }
            }
        }

        /// <summary>
        /// Has the collector store ImagePath for every subkey of the Services key and return the
        /// stored id of that key. It then walks the stored subkeys and writes a load-point service
        /// row for each one.
        /// </summary>
        private void CollectServiceRegKey(Db db, RegistryCollector reg, SystemView view)
        {
            FileInfoCollector fileinfo = new FileInfoCollector(db);

            // get image path for all services
            string regkey = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services";
            List<Int64> fileTypes = new List<long>();
            // The returned value is the stored id of the Services key itself, and it is used to
            // look the key up again from the database.
            long directoryUid = reg.CollectValueForSubkeys(regkey, "ImagePath", view, out fileTypes);

            // loops through each *Services subkey and collect imagepath
            StRegKey keyServices = StRegKey.Lookup(db, directoryUid);

            if (_Progress != null)
            {
                // The progress total is the subkey count, and each subkey advances it once by its
                // path.
                _Progress.Reset(ProgressModeType.Additive, "CollectingServiceRegistryKey_LT", Convert.ToInt32(keyServices.GetSubkeys(SystemView.Native).Count));
            }

            foreach (StRegKey child in keyServices.GetSubkeys(SystemView.Native))
            {
                if (_Progress != null)
                {
                    _Progress.Increment(child.Path.ToString());
                }

                try
                {
                    // A subkey whose ImagePath lookup throws is reported and skipped, and the
                    // remaining subkeys are still processed.
                    string imagePath = child.GetValue("ImagePath").Value;
                    WriteLPService(db, child.Name, imagePath);

                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.EventLogAndFile, db);
                    continue;
                }
            }
        }

        /// <summary>
        /// Links a service key to a load-point file by finding an SmrSideEffect whose Target
        /// contains that service's registry path. It then writes an SmrLpService row with that file
        /// row id, but only when no row with the same key name exists yet.
        /// </summary>
        private void WriteLPService(Db db, string KeyName, string Path)
        {
            try
            {
                // A null key name becomes empty, and single quotes are doubled for the SQL
                // literal, e.g. O'Svc becomes O''Svc inside the LIKE pattern.
                string where = "Target LIKE '%HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + (KeyName ?? string.Empty).Replace("'", "''") + "%'";
                Diag.Tables.SmrSideEffect smrSideEffect = Diag.Tables.SmrSideEffect.Lookup(db, new SqlWhere(where));

                // This check keeps the Native64on32 pass from adding a second row for a key name
                // already written by the native pass.
                if (!IfLPServiceExist(db, KeyName))
                {
                    SmrLpService smrLpService = new SmrLpService(smrSideEffect.SmrFileRowId, KeyName, Path);
                    smrLpService.Write(db);
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.EventLogAndFile, db);
            }
        }

        /// <summary>
        /// Returns true only when a lookup on KeyName yields a row with a non-empty KeyName. Any
        /// exception during the lookup gives false, which lets WriteLPService go ahead with the
        /// write.
        /// </summary>
        internal bool IfLPServiceExist(Db db, string KeyName)
        {
            bool ifExist = false;
            try
            {
                SqlWhere where = new SqlWhere();
                where.And(SmrLpServiceTbl.KeyName_LTH, SqlWhere.Operator.Is, KeyName);
                if (!string.IsNullOrEmpty(SmrLpService.Lookup(db, where).KeyName))
                {
                    ifExist = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                ifExist = false;
            }
            return ifExist;
        }

        /// <summary>
        /// Runs ScServicesAll to fill the service table and then hashes each service's file in one
        /// transaction. Drivers are tagged StartupService and all other services are tagged
        /// Service.
        /// </summary>
        private void CollectServices(ObjectName source)
        {
            new ScServicesAll(_Bw).DirectCmd(source);

            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileInfoCollector fileInfoCollector = new FileInfoCollector(db);
                db.TransactionBegin();

                List<Service> servicesList = Service.LookupList(db) as List<Service>;

                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.Additive, "CollectingServiceFileHashes_LT", servicesList.Count);
                }

                foreach (Service service in servicesList)
                {
                    if (_Bw.CommandCancellationPending)
                    {
                        // Cancellation is checked per service. Breaking out still reaches
                        // TransactionEnd, so the rows already written are kept.
                        break;
                    }

                    ProgramType smrFileType = (service.ServiceTypeBasic == ServiceTbl.ServiceTypeBasic.Driver) ? ProgramType.StartupService : ProgramType.Service;
                    CollectFileHashes(fileInfoCollector, db, service.FileId, smrFileType);
                }

                db.TransactionEnd();
            }
        }

        /// <summary>
        /// Runs ScProcessAll to fill the process tables and then hashes the files of every process
        /// and every process module, tagging all of them Process, within one transaction.
        /// </summary>
        private void CollectProcesses(ObjectName source)
        {
            new ScProcessAll().DirectCmd(source);

            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileInfoCollector fileInfoCollector = new FileInfoCollector(db);
                db.TransactionBegin();

                List<Diag.Tables.Process> processlist = Diag.Tables.Process.LookupList(db);

                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.Additive, "CollectingProcessFileHashes_LT", processlist.Count);
                }

                foreach (Diag.Tables.Process process in processlist)
                {
                    CollectFileHashes(fileInfoCollector, db, process.FileId, ProgramType.Process);
                }

                List<Diag.Tables.ProcessModule> processModuleList = Diag.Tables.ProcessModule.LookupList(db);

                if (_Progress != null)
                {
                    // Progress is reset a second time for the module pass, so the bar restarts
                    // rather than continuing from the process count.
                    _Progress.Reset(ProgressModeType.Additive, "CollectingProcessModuleFileHashes_LT", processModuleList.Count);
                }

                foreach (Diag.Tables.ProcessModule processModule in processModuleList)
                {
                    CollectFileHashes(fileInfoCollector, db, processModule.FileId, ProgramType.Process);
                }

                db.TransactionEnd();
            }
        }

        /// <summary>
        /// Collects executables from the Windows folders known to WinFolder. The system folders are
        /// read top level only, while the desktop and startup folders include subfolders. Each
        /// CollectWindowDir call catches its own errors, so one failing folder does not stop the
        /// rest.
        /// </summary>
        private void CollectWinDirs()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                WinFolder winfolder = WinFolder.Lookup(db);

                CollectWindowDir(winfolder.Windows, false);
                CollectWindowDir(winfolder.System, false);
                CollectWindowDir(Path.Combine(winfolder.System, @"drivers"), false);
                CollectWindowDir(Path.Combine(winfolder.System, @"spool\PRINTERS"), false);

                CollectWindowDir(winfolder.Desktop, true);
                CollectWindowDir(winfolder.DesktopCommon, true);
                CollectWindowDir(winfolder.Startup, true);
                CollectWindowDir(winfolder.StartupCommon, true);

                // The trailing backslash keeps the later Path.Combine rooted: for a system drive
                // of "C:", it gives "C:\RECYCLED" rather than the drive-relative "C:RECYCLED".
                CollectRecycler(winfolder.SystemDrive + @"\");

                // The x86 system folder and its drivers folder are added only on a 64-bit OS.
                if (App.Current.Architecture == SdOs.OsArchitecture.Bit64)
                {
                    CollectWindowDir(winfolder.SystemX86, false);
                    CollectWindowDir(Path.Combine(winfolder.SystemX86, @"drivers"), false);
                }
            }
        }

        /// <summary>
        /// Scans Program Files including subfolders, and on a 64-bit OS also the x86 Program Files
        /// folder unless a cancel is already pending.
        /// </summary>
        private void ScanProgramFilesDir()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                WinFolder winfolder = WinFolder.Lookup(db);

                CollectWindowDir(winfolder.ProgramFiles, true);

                if (App.Current.Architecture == SdOs.OsArchitecture.Bit64)
                {
                    if (!_Bw.CommandCancellationPending)
                    {
                        CollectWindowDir(winfolder.ProgramFilesX86, true);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the files and folders listed in ScanMoreList with an executables-only
        /// collector. Directory entries use the default non-recursive scan, so only files directly
        /// inside them are read, and entries of any other type are ignored.
        /// </summary>
        private void ScanSpecified()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileInfoCollector collector = new FileInfoCollector(db);
                collector.CollectOnlyExecutables = true;
                collector.DisplayProgress = true;

                if (_Progress != null)
                {
                    // A Known-mode reset to 100 is made once here, while each directory scan below
                    // resets progress again to its own file count.
                    _Progress.Reset(ProgressModeType.Known, "CollectingSpecifiedFiles_LT", 100);
                }

                foreach (ScanMore item in _LpSettings.ScanMoreList)
                {
                    if (item.Type == ScanMore.ScanMoreType.File)
                    {
                        CollectFile(collector, db, item.Path);
                    }
                    else if (item.Type == ScanMore.ScanMoreType.Directory)
                    {
                        ScanDirectory(db, collector, item.Path);
                    }
                }
            }
        }
        /// <summary>
        /// Checks the root of each drive for autorun.inf, except drives whose FormatI is 1. It
        /// stores the text file under the LpaAutorun group and writes one AutoRun record per drive
        /// in a single transaction.
        /// </summary>
        private void CollectAutoRuns()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                db.TransactionBegin();

                FileInfoCollector collector = new FileInfoCollector(db);
                collector.DisplayProgress = true;

                SqlWhere sqlWhere = new SqlWhere();
                sqlWhere.And(FsDriveTbl.FormatI, SqlWhere.Operator.IsNot, 1);

                List<FsDrive> driveList = FsDrive.LookupList(db, sqlWhere) as List<FsDrive>;


                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.Additive, "CollectingDriveAuotrun_LT", driveList.Count);
                }

                AutoRuns autoruns = new AutoRuns();

                foreach (FsDrive drive in driveList)
                {
                    AutoRun autorun = new AutoRun();
                    autorun.Drive = drive.Name;
                    autorun.DriveType = drive.DriveTypeStr;

                    // The file path is the drive name combined with autorun.inf, e.g. "D:\" gives
                    // "D:\autorun.inf".
                    TextFileCollector textfileCollector = new TextFileCollector(Path.Combine(drive.Name, @"autorun.inf"));
                    textfileCollector.Groups = new List<String> { CollectFileGroups.LpaAutorun };
                    autorun.FileId = textfileCollector.Collect(db, collector);

                    // Presence is decided from the stored file info: Info with "is present" when
                    // the file exists, NothingFound otherwise.
                    if (FsObject.IsPresent(FileInfo.Lookup(db, autorun.FileId)))
                    {
                        autorun.Status = SdRptTbl.StatusType.Info;
                        autorun.Message = "autorun.inf is present";
                    }
                    else
                    {
                        autorun.Status = SdRptTbl.StatusType.NothingFound;
                        autorun.Message = "autorun.inf is not present";
                    }

                    autoruns.AutoRunList.Add(autorun);
                }

                // All drive records are written together after the loop, inside the same
                // transaction as the collected text files.
                autoruns.Write(db);

                db.TransactionEnd();
            }
        }
        
        /// <summary>
        /// Registers the views shown under LoadPoint_LT: the all-files grid, the process user
        /// control, the autorun text file list and the service grids.
        /// </summary>
        private void AddLpaViewerViews()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                AddInsightGrid(db);
                //------------------------------------------------------------------------------------------------
                //LoadPoint_LT\\Processes_LT => UserControlView
                new ScUserControlView(new ObjectName(), "LoadPoint_LT\\Processes_LT", "SharedUi3.dll", "Alvovio.Diag.Ui.Net3.LpaProcess").Write(db);

                //LoadPoint_LT\\AutorunFiles_LT
                ViewTextFileList autorunsTextFilesView = new ViewTextFileList();
                autorunsTextFilesView.Format = FormatType.Text;
                // Uses the same LpaAutorun group that CollectAutoRuns assigns, so this view lists
                // the autorun.inf files collected there.
                autorunsTextFilesView.Groups = new List<String> { CollectFileGroups.LpaAutorun };
                autorunsTextFilesView.Path = @"LoadPoint_LT\AutorunFiles_LT";
                autorunsTextFilesView.Source = new ObjectName();
                autorunsTextFilesView.Write(db);

                //LoadPoint_LT\\ControlServices
                AddServiceViews(db);
            }
        }

        /// <summary>
        /// Builds the all-files grid from SmrLpFileTbl, left-joined to file details, version info,
        /// parent directory, process module and process. Because the joins are left joins, files
        /// without a match still appear with empty columns.
        /// </summary>
        private void AddInsightGrid(Db db)
        {
            //LoadPoint_LT\\AllFiles_LT grid
            Sql sql = new Sql(db, SmrLpFileTbl.ToString());
            // FileIdFK is selected so that rows can link to file info, but it is hidden from
            // display below.
            sql.AddFields(
                    SmrLpFileTbl.FileIdFK, //this is for linking to FsFileInfo
                    SmrLpFileTbl.Score_LTH,
                    SmrLpFileTbl.Status_LTHD,
                    SmrLpFileTbl.SourceStatus_LTHD,
                    SmrLpFileTbl.Source_LTHD,
                    SmrLpFileTbl.FileName_LTH,
                    FsFiles.Extension_LTH,
                    ProcessTbl.ProcessName_LTH,
                    FsFiles.TimeModified_LTH, FsFiles.TimeCreated_LTH, FsFiles.Size_LTH, FsFiles.Attributes_LTH,
                    FsFileVersion.FileVersion_LTH,
                    FsFileVersion.CompanyName_LTH,
                    FsFiles.IsProtected_LTH,
                    FsDirectories.Path_LTH,
                    FsFiles.MD5_LTH,
                    FsFiles.SHA256_LTH
                );

            //join with FsFiles and FsFileVersion
            sql.Join(SqlInst.JoinType.LeftJoin, FsFiles.UID, SmrLpFileTbl.FileIdFK);
            // Version info is joined by the same file id as FsFiles, while the directory path
            // comes through the file's ParentDirectory column.
            sql.Join(SqlInst.JoinType.LeftJoin, FsFileVersion.FileUIDFK, SmrLpFileTbl.FileIdFK);
            sql.Join(SqlInst.JoinType.LeftJoin, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
            // Module and process are chained: the module by file id, then the process by the
            // module's process id. A file loaded by several processes therefore gives one grid row
            // per match.
            sql.Join(SqlInst.JoinType.LeftJoin, ProcessModuleTbl.FileUidFK, SmrLpFileTbl.FileIdFK);
            sql.Join(SqlInst.JoinType.LeftJoin, ProcessTbl.ProcessID_LTH, ProcessModuleTbl.ProcessIDFK);

            ScGridView gridview = new ScGridView(sql, new ObjectName(), @"LoadPoint_LT\AllFiles_LT", "SdvData.InsightGrid");

            // Do not show
            gridview.Sql.FieldsNotDisplayed = new List<string>
            {
                SmrLpFileTbl.FileIdFK.ToString()
            };

            gridview.Sql.FieldConverters = new List<String[]>();
            // The Attributes column is shown through FileAttributesToLettersConverter instead of
            // as its stored value.
            gridview.Sql.FieldConverters.Add(Sql.DescribeConverter(FsFiles.Attributes_LTH, typeof(FileAttributesToLettersConverter)));

            gridview.Write(db);

        }

        /// <summary>
        /// Writes four grids. The first lists all load-point services with their files, hashes and
        /// reputation, the second lists services with no linked file, the third lists services with
        /// no match in ServiceTbl, and the fourth lists per-file SMR test results.
        /// </summary>
        private void AddServiceViews(Db db)
        {
            // Grid 1: shows all LP services and associated files, along with Rep and hashes

            Sql sql = new Sql(db, SmrLpServiceTbl.ToString());
            sql.AddFields
            (
                    SmrLpServiceTbl.KeyName_LTH,
                    SmrLpServiceTbl.ImagePath_LTH,
                    ServiceTbl.DisplayName_LTH,
                    ServiceTbl.ServiceType_LTHD,
                    ServiceTbl.Status_LTHD,
                    SmrLpFileTbl.FileName_LTH,
                    SmrRepTbl.Rep_LTHD,
                    FsFiles.MD5_LTH,
                    FsFiles.SHA256_LTH
            );


            sql.Join(SqlInst.JoinType.LeftJoin, SmrLpFileTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
            // This join is written as raw SQL so that both names can be lower-cased, letting
            // "Tcpip" match "tcpip".
            sql.Join("left JOIN ServiceTbl ON lower(ServiceTbl.ServiceName_LTH) = lower(SmrLpServiceTbl.KeyName_LTH)");
            sql.Join(SqlInst.JoinType.LeftJoin, SmrRepTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
            sql.Join(SqlInst.JoinType.LeftJoin, FsFiles.UID, SmrLpFileTbl.FileIdFK);
            sql.AddOrderBy(SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Asc);

            ScGridView gridview = new ScGridView(sql, new ObjectName(), @"LoadPoint_LT\ControlServices_LT\All_LT", "SdvData.Grid");
            gridview.Write(db);

            // Grid 2: shows cases where the image path of a control service isn't part of the file collection by Lpa-----------------Isn't Associated with file collection

            Sql sql2 = new Sql(db, SmrLpServiceTbl.ToString());
            sql2.AddFields
            (
                    SmrLpServiceTbl.KeyName_LTH,
                    SmrLpServiceTbl.ImagePath_LTH
            );

            //join where it doesn't exist
            SqlWhere whereNoLpFile = new SqlWhere();
            // Selects only the service rows whose LpFileIdFK is null, i.e. those that have no
            // linked load-point file.
            whereNoLpFile.And(SmrLpServiceTbl.LpFileIdFK, SqlWhere.Operator.IsNull, "");
            sql2.Where = whereNoLpFile;
            sql2.AddOrderBy(SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Asc);

            ScGridView gridview2 = new ScGridView(sql2, new ObjectName(), @"LoadPoint_LT\ControlServices_LT\NotAssociatedFile_LT", "SdvData.Grid");
            gridview2.Write(db);

            // Grid 3: shows control services that are not indexed in ServiceTbl
            Sql sql3 = new Sql(db, SmrLpServiceTbl.ToString());
            sql3.AddFields(
                    SmrLpServiceTbl.KeyName_LTH,
                    SmrLpServiceTbl.ImagePath_LTH,
                    SmrLpFileTbl.FileName_LTH,
                    SmrRepTbl.Rep_LTHD,
                    FsFiles.MD5_LTH,
                    FsFiles.SHA256_LTH
            );

            //join of where that doesn't exist
            sql3.Join(SqlInst.JoinType.LeftJoin, SmrLpFileTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
            sql3.Join("left JOIN ServiceTbl ON lower(ServiceTbl.ServiceName_LTH) = lower(SmrLpServiceTbl.KeyName_LTH)");
            sql3.Join(SqlInst.JoinType.LeftJoin, SmrRepTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
            sql3.Join(SqlInst.JoinType.LeftJoin, FsFiles.UID, SmrLpFileTbl.FileIdFK);

            SqlWhere whereSListNoExists = new SqlWhere();
            // With the left join to ServiceTbl, a null DisplayName marks a key name that has no
            // matching service entry.
            whereSListNoExists.And(ServiceTbl.DisplayName_LTH, SqlWhere.Operator.IsNull, "");
            // DISTINCT on the key name collapses the repeated rows that the joins can produce for
            // a single service.
            sql3.AddFieldKeyword(SmrLpServiceTbl.KeyName_LTH, SqlInst.Keyword.Distinct);
            sql3.Where = whereSListNoExists;
            sql3.AddOrderBy(SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Asc);

            ScGridView gridview3 = new ScGridView(sql3, new ObjectName(), @"LoadPoint_LT\ControlServices_LT\NotInServices_LT", "SdvData.Grid");
            gridview3.Write(db);

            // Grid 4: list details of each SMR test on local files
            Sql sql4 = new Sql(db, SmrLpTestTbl.ToString());
            // The full path is built in SQL by concatenating the directory path and the file name
            // with ||.
            sql4.AddField("(dir.Path_LTH || '' || file.FileName_LTH) AS FileName_LTH");
            sql4.AddField("lp.Score_LTH AS TotalScore_LTH");
            // Each test column reads as "result (score)", e.g. "Pass (0)". When the left-joined
            // test row is missing, the concatenation yields null for that column.
            sql4.AddField("(a.Value_LTHD || ' (' || a.Score_LTH || ')') AS Signature_LTHD");
            sql4.AddField("(b.Result_LTHD || ' (' || b.Score_LTH || ')') AS Reputation_LTHD");
            sql4.AddField("(c.Value_LTHD || ' (' || c.Score_LTH || ')') AS FileSize_LTHD");
            sql4.AddField("(d.Result_LTHD || ' (' || d.Score_LTH || ')') AS FileIsRecent_LTHD");
            sql4.AddField("(e.Result_LTHD || ' (' || e.Score_LTH || ')') AS VersionInfo_LTHD");
            sql4.AddField("(f.Result_LTHD || ' (' || f.Score_LTH || ')') AS MultExtensions_LTHD");
            sql4.AddField("(g.Result_LTHD || ' (' || g.Score_LTH || ')') AS OsProtected_LTHD");

            sql4.Join(" file JOIN SmrLpFileTbl lp ON file.UID=lp.FileIdFK");
            // This is an inner join, so only files that have a FileSigValidTest_LT row appear; the
            // other six tests are optional left joins.
            sql4.Join("JOIN SmrLpTestTbl a ON file.UID=a.FileIdFK AND a.Test_LTHD='FileSigValidTest_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl b ON file.UID=b.FileIdFK AND b.Test_LTHD='FileRepTest_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl c ON file.UID=c.FileIdFK AND c.Test_LTHD='SmrTestFileSize_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl d ON file.UID=d.FileIdFK AND d.Test_LTHD='SmrTestRecentDate_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl e ON file.UID=e.FileIdFK AND e.Test_LTHD='SmrTestFileVersion_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl f ON file.UID=f.FileIdFK AND f.Test_LTHD='SmrTestMultipleExtensions_LT'");
            sql4.Join("LEFT JOIN SmrLpTestTbl g ON file.UID=g.FileIdFK AND g.Test_LTHD='SmrTestOsProtected_LT'");
            // The inner join to FsDirectories drops any file whose parent directory row is
            // missing.
            sql4.Join("JOIN FsDirectories dir ON file.ParentDirectory_LTH=dir.UID");

            sql4.AddOrderBy("FileName_LTH");
            // No template name is passed here, unlike the other grids, which name SdvData.Grid or
            // SdvData.InsightGrid.
            ScGridView gridview4 = new ScGridView(sql4, new ObjectName(), @"LoadPoint_LT\AllFiles_LT\LPTests_LT");
            gridview4.Write(db);
        }

        /// <summary>
        /// Returns the hash as uppercase hex with no separators; for example, BitConverter gives
        /// "0A-FF" for bytes 0x0A and 0xFF, and removing the dashes yields "0AFF". On failure it
        /// reports through its own Db and returns an empty string, which callers treat as "no
        /// hash".
        /// </summary>
        private static String ConvertHash(HashAlgorithm hashAlgo, SmrFileTarget file)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                try
                {
                    return BitConverter.ToString(file.GetFileHash(hashAlgo)).Replace("-", "");
                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.EventLogAndFile, db);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// An id of 0 stands for a file that was not collected; it only advances progress with a
        /// "File not found" entry. Other ids are looked up and passed to the IFileInfo overload.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        private void CollectFileHashes(FileInfoCollector collector, Db db, long fileId, ProgramType smrFileType)
        {
            if (fileId != 0)
            {
                IFileInfo theFile = FileInfo.Lookup(db, fileId);
                CollectFileHashes(collector, db, theFile, smrFileType);
            }
            else
            {
                if (_Progress != null)
                {
                    _Progress.Increment("File not found", true);
                }
            }
        }

        /// <summary>
        /// Every file advances progress, but only a file that FsObject reports as present gets
        /// signature and hash collection and an SmrLpFile row of the given type.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        private void CollectFileHashes(FileInfoCollector collector, Db db, IFileInfo theFile, ProgramType smrFileType)
        {
            if (_Progress != null)
            {
                _Progress.Increment(theFile.NativePath);
            }

            if (FsObject.IsPresent(theFile))
            {
                collector.CollectFileValidSig(theFile);
                collector.CollectFileHash(theFile, HashType.Md5);
                collector.CollectFileHash(theFile, HashType.Sha256);
                new SmrLpFile(theFile.UID, theFile.Name, smrFileType).Write(db);
            }
        }

        /// <summary>
        /// Skips folders whose path is null or empty, such as folders that WinFolder did not
        /// resolve. It catches and logs exceptions so that callers can try several folders in a
        /// row.
        /// </summary>
        private void CollectWindowDir(string path, Boolean collectSubDirs)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    ScanDirectory(path, collectSubDirs);
                }
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }


        /// <summary>
        /// Gives each directory scan its own Db, an executables-only collector tied to _Bw, and its
        /// own transaction. Without the flag, the scan stays at the top level of the folder.
        /// </summary>
        private void ScanDirectory(String path, Boolean collectSubDirs = false)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                FileInfoCollector collector = new FileInfoCollector(db);
                collector.CollectOnlyExecutables = true;
                collector.DisplayProgress = true;
                collector.BackgroundWorker = this._Bw;

                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.Known, "CollectingDirectoryFiles_LT", 100);
                }

                db.TransactionBegin();
                ScanDirectory(db, collector, path, collectSubDirs);
                db.TransactionEnd();
            }
        }

        /// <summary>
        /// The flag selects both the collection scope (the folder alone or the whole tree) and the
        /// hashing scope, so hashes are taken for the same files that were collected.
        /// </summary>
        private void ScanDirectory(Db db, FileInfoCollector collector, String path, Boolean collectSubDirs = false)
        {
            long directoryUid;

            if (!collectSubDirs)
            {
                directoryUid = collector.CollectAllFilesInDirectory(path);
            }
            else
            {
                directoryUid = collector.CollectDirectoryTree(path);
            }

            IDirectoryInfo dirInfo = DirectoryInfo.Lookup(db, directoryUid);
            CollectDirHashes(db, collector, dirInfo, collectSubDirs);
        }

        /// <summary>
        /// Hashes every file of the stored directory as type Directory and, when asked, recurses
        /// into each stored subdirectory. Progress is reset at every directory level to that
        /// level's file count.
        /// </summary>
        private void CollectDirHashes(Db db, FileInfoCollector collector, IDirectoryInfo dirInfo, Boolean lookupSubDirs)
        {
            List<IFileInfo> fileList = dirInfo.GetFiles(SystemView.Default) as List<IFileInfo>;

            if (_Progress != null)
            {
                _Progress.Reset(ProgressModeType.Additive, "CollectingDirectoryFileHashes_LT", fileList.Count);
            }

            foreach (IFileInfo file in fileList)
            {
                CollectFileHashes(collector, db, file, ProgramType.Directory);
            }

            if (!lookupSubDirs)
            {
                return;
            }

            foreach (IDirectoryInfo subDir in dirInfo.GetSubdirs(SystemView.Default))
            {
                CollectDirHashes(db, collector, subDir, true);
            }
        }

        /// <summary>
        /// Gathers the directories that ChkRecycler finds under the three recycle-bin folder names
        /// on the system drive. Each one is scanned top level only, in its own transaction.
        /// </summary>
        private void CollectRecycler(String systemDrive)
        {
            List<String> recyclerPaths = new ChkRecycler().CollectDirs(Path.Combine(systemDrive, "RECYCLED"));
            recyclerPaths.AddRange(new ChkRecycler().CollectDirs(Path.Combine(systemDrive, "Recycler")));
            recyclerPaths.AddRange(new ChkRecycler().CollectDirs(Path.Combine(systemDrive, "$Recycle.Bin")));

            foreach (String recyclerPath in recyclerPaths)
            {
                ScanDirectory(recyclerPath);
            }
        }

        /// <summary>
        /// A path that the collector cannot record returns 0, which CollectFileHashes reports to
        /// progress as "File not found".
        /// </summary>
        private void CollectFile(FileInfoCollector collector, Db db, String filePath)
        {
            long fileInfoUid = collector.CollectFileInfo(filePath);
            CollectFileHashes(collector, db, fileInfoUid, ProgramType.Directory);
        }
    }
}
