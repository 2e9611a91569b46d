/*
 * Writes a scan's program list to the database in one transaction. It saves a status record first,
 * then one SmrFile row per program, with its name, status, target, disposition, reason and
 * recommended action. SetHashAndRep adds the hashes, the version data and the reputation for file
 * targets. After each row is written, the program's side effects are stored against that row's
 * RowId.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Os;
using System.Security.Permissions;
using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui {
    public class SpeSave {
        public void Save(SmrProgramList smrProgramList, Framework.Win.SMR.Smr.DefStatusType defStatus, SmrDefinitions def) {
            using (var db = App.Current.Sdb.OpenDb()) {
                Sql.TransactionBegin(db);
                new SpeStatus().Save(db, true, defStatus, def);

                // Each program is wrapped in its own try, so an exception skips the rest of that
                // program, and the loop goes on to the next one.
                foreach (var program in smrProgramList) {
                    try {
                        var smrFile = new SmrFile();
                        smrFile.SmrType = program.Type;
                        smrFile.Name = Framework.Smr.GetFilenameOrRegistryName(program.Target, program.Type);
                        smrFile.Status = LpaData.GetProgramStatus(program);
                        smrFile.SmrTarget = program.Target;
                        smrFile.SmrDisposition = program.Disposition.ToString();
                        smrFile.SmrReason = program.Reason.ToString();
                        smrFile.SmrRecommendedAction = program.RecommendedAction.ToString();
                        SetHashAndRep(db, program, smrFile);
                        // The side-effect rows below use smrFile.RowId, which is read after this
                        // Write call.
                        smrFile.Write(db);

                        foreach (var sideEffect in program.GetSideEffects()) {
                            try {
                                var smrSideEffect = new SmrSideEffect(smrFile.RowId, sideEffect.Target, sideEffect.Type.ToString());
                                smrSideEffect.Write(db);
                            } catch (Exception) { }
                        }
                    } catch (Exception ee) {
                        ee.ToString();
                    }
                }
                Sql.TransactionEnd(db);
            }
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        private void SetHashAndRep(Db db, SmrProgram smrProgram, SmrFile smrFile) {
            if (smrProgram.Type != ProgramType.MpsBrowserHostProperty) {
                try {
                    using (var target = smrProgram.AsFileTarget()) {
                        if (target != null) {
                            smrFile.SmrMD5 = SpeSmrItem.ConvertHash(HashAlgorithm.MD5, target);
                            smrFile.SmrSHA256 = SpeSmrItem.ConvertHash(HashAlgorithm.SHA256, target);
                            try {
                                var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(target.FileSystemPath);
                                smrFile.FileCompany = info.CompanyName;
                                smrFile.FileProduct = info.ProductName;
                                smrFile.FileVersion = info.FileVersion;
                            } catch (Exception) { }
                            target.GetReputationInformation();
                            SmrFileRep.WriteLpRep(db, target.GetReputationInformation(), smrFile.SmrMD5);
                        }
                    }
                } catch (Exception) {
                }
            }
        }

    }
}
