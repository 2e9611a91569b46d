/*
 * Runs the collection step for one definition set: inside one database transaction it builds the
 * HawkingDef for DefType and gives it the database, a file collector and the type. Only when that
 * set reports itself installed does it collect the base folder and then the current definitions,
 * with progress reporting. Deleting goes through SyvenorDefDelete for the same DefType. Only Quick
 * mode is accepted; ForSupport is rejected with an exception in both Run and OnDeleteFromDb before
 * any other work.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class ScHawkingDef : Collector
    {
        public enum Type
        {
            Quick,
            ForSupport
        }

        public override string ProgressOperation { get { return "CollectingDefinitionFileHashes_LT"; } }
        public SyvenorDefTbl.Type DefType { get; set; }

        public Type CollectionType { get; set; }
        private HawkingDef _HawkingDef;
        private FileInfoCollector _FileCollect;

        protected override bool AddNameToSource { get { return true; } }

        SdCmdTbl.Status _CmdStatus = SdCmdTbl.Status.Incomplete;
        public override SdCmdTbl.Status Run()
        {
            // Throwing here, before TransactionBegin, means a rejected ForSupport run opens no
            // transaction.
            if (CollectionType == Type.ForSupport)
            {
                throw new Exception("As of 4/1/2015 no code/xaml is using ForSupport.  Before using ForSupport, this and SyvenorDefDelete must be refactored to support Quick and ForSupport for supporting the Autofix code.");
            }
            else
            {
                ResetProgress(Help.ProgressModeType.Discrete, "CollectingDefinitionFileHashes_LT", 100, 1);
            }

            Db.TransactionBegin();
            try
            {

            var fileInfoCollector = new FileInfoCollector(Db);
            _FileCollect = new FileInfoCollector(Db);

            _HawkingDef = HawkingDef.Create(DefType);
            // Db, FileCollect and Type are set before IsDefInstalled is called, because
            // installation checks such as the 32-bit catalog's read the system record from Db.
            _HawkingDef.Db = Db;
            _HawkingDef.FileCollect = _FileCollect;
            _HawkingDef.Type = DefType;

            if (_HawkingDef.IsDefInstalled())
            {
                _HawkingDef.CollectBaseDefFolder();
                _HawkingDef.CollectCurrentDefs(ScriptProgress);
            }

            }
            finally
            {
                // Runs even when collection throws, so the transaction begun above is always
                // ended.
                Db.TransactionEnd();
            }
            // A run that reaches this point without another status having been set reports
            // Complete.
            if (_CmdStatus == SdCmdTbl.Status.Incomplete) { _CmdStatus = SdCmdTbl.Status.Complete; }
            return _CmdStatus;
        }

        public override SdCmdTbl.Status OnDeleteFromDb()
        {
            if (CollectionType == Type.ForSupport)
            {
                throw new Exception("As of 4/1/2015 no code/xaml is using ForSupport.  Before using ForSupport, this and SyvenorDefDelete must be refactored to support Quick and ForSupport for supporting the Autofix code.");
            }

            return new SyvenorDefDelete(Db).Delete(DefType);
        }
    }
}
