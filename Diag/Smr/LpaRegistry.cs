/*
 * Gathers the registry values to report for a scan and records their ids. Two starting lists, one
 * of key and value pairs and one of whole keys, are extended either from Ok SMR messages whose
 * parameter names an HKEY path or from registry side effects stored in SmrSideEffectTbl. Each key
 * and value is then read through a RegistryCollector in the native registry view and, on x64, the
 * reverse view too, and the ids of found values are kept once each. The ids are written as
 * SmrLpRegValue rows along with a grid view over the registry tables, or handed to an LpaData,
 * inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

#nullable enable

namespace Alvovio.Diag.Smr
{
    public class LpaRegistry
    {
        private Help.ProgressController? _Progress;
        /// <summary>
        /// Used as a set: key and value are both the value id, so each id is kept once however many
        /// keys or views produce it.
        /// </summary>
        private Dictionary<long, long> _LpRegValues = new Dictionary<long, long>();   // for easy look up to eliminate duplications
        /// <summary>
        /// Starting entries that every collection reads; the parse steps append to these lists and
        /// nothing removes entries, so a second Collect on the same instance reads the earlier
        /// additions again.
        /// </summary>
        private List<RegValuePath> _CollectValues = new List<RegValuePath>
        {
            new RegValuePath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "Shell"),
            new RegValuePath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "userinit"),
        };
        private List<string> _CollectKeyValues = new List<string>
        {
            @"HKEY_CLASSES_ROOT\.exe",
            @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\batfile\shell\open\command",
            @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\comfile\shell\open\command",
            @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\exefile\shell\open\command",
            @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\regfile\shell\open\command",
            @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\scrfile\shell\open\command",
        };

        public LpaRegistry(Help.ProgressController? progress)
        {
            _Progress = progress;
        }

        /// <summary>
        /// With no LpaData the progress bar is reset and the results go to the database; with one,
        /// the ids are handed to it and no progress reset, rows or view are written. Parsing,
        /// reading and saving all run between TransactionBegin and TransactionEnd on a database
        /// this method opens and disposes itself.
        /// </summary>
        public LpaRegistry Collect(List<SmrMessage> list, LpaData? lpa = null)
        {
            if (lpa == null && _Progress != null)
                _Progress.Reset(Help.ProgressModeType.Percentage, "CollectingRegValues_LT", 100);

            using Db db = App.Current.Sdb.OpenDb();
            RegistryCollector reg = new RegistryCollector(db, null) { DisplayProgress = RegistryCollector.ProgressType.None };

            Sql.TransactionBegin(db);

            ParseList(list);
            CollectValues(reg);
            CollectKeys(reg);
            if (lpa == null)
            {
                SaveLpRegValues(db);
                SaveView(db);
            }
            else
                SaveLpRegValues(lpa);

            Sql.TransactionEnd(db);

            return this;
        }

        private void ParseList(List<SmrMessage> list)
        {
            foreach (SmrMessage message in list)
            {
                SmrStatusCode status = (SmrStatusCode)message.SmrStatusCode;
                // Takes only messages with status Ok whose parameter starts with hkey_ in any case
                // and holds no '*'. A parameter with a backslash followed by a quote is split
                // there: for HKEY_CURRENT_USER\Soft\"Run", key is HKEY_CURRENT_USER\Soft and value
                // "Run" is stripped to Run; without that pair the whole parameter is queued as a
                // key.
                if (status == SmrStatusCode.Ok && String.IsNullOrEmpty(message.Param) == false && message.Param.StartsWith("hkey_", StringComparison.InvariantCultureIgnoreCase) && message.Param.Contains("*") == false)
                {
                    int split = message.Param.IndexOf("\\\"");
                    if (split < 0)            // no value split out
                        _CollectKeyValues.Add(message.Param);

                    else                      // value split out
                    {
                        string key = message.Param.Substring(0, split);
                        string value = message.Param.Substring(split + 1);
                        // The length check keeps a lone quote, which both starts and ends with a
                        // quote, from reaching Substring with a length of -1, which would throw.
                        if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\""))
                            value = value.Substring(1,value.Length - 2);
                        _CollectValues.Add(new RegValuePath(key, value));
                    }
                }
            }
        }

        /// <summary>
        /// Collects the registry keys and values recorded as side effects in SmrSideEffectTbl.
        /// </summary>
        public LpaRegistry CollectRegistrySideEffects(Db db)
        {
            // Works on the caller's database, which this method does not dispose, and always saves
            // to it rather than to an LpaData.
            RegistryCollector reg = new RegistryCollector(db, null) { DisplayProgress = RegistryCollector.ProgressType.None };

            // The empty catch lets collection go on when writing the log entry fails.
            try
            {
                new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Info, "Threat scan: Collecting 'side effect' registry keys and values").Write(db);
            }
            catch {}

            Sql.TransactionBegin(db);

            ParseSideEffects(db);
            CollectValues(reg);
            CollectKeys(reg);
            SaveLpRegValues(db);
            SaveView(db);

            Sql.TransactionEnd(db);

            return this;
        }

        private void ParseSideEffects(Db db)
        {
            SqlInst sql = new Sql(db, nameof(SmrSideEffectTbl));
            sql.AddField(SmrSideEffectTbl.Target);
            sql.AddField(SmrSideEffectTbl.SmrSideEffect);
            SqlWhere where = new SqlWhere();
            where.And(SmrSideEffectTbl.SmrSideEffect, SqlWhere.Operator.Equal, "RegistryKey");
            where.Or(SmrSideEffectTbl.SmrSideEffect, SqlWhere.Operator.Equal, "RegistryValue");
            sql.Where = where;

            // Rows come from the RegistryKey or RegistryValue side effects; row[0] is the target
            // and row[1] the effect type, in the order the fields were added.
            foreach (System.Data.DataRow row in sql.ExecuteRows().Rows)
            {
                string target = row[0].ToString();
                string srmSideEffect = row[1].ToString();

                // Key side effects are queued whole; value side effects are split the same way as
                // message parameters in ParseList. Both comparisons are case-sensitive.
                if (srmSideEffect.Equals("RegistryKey"))
                    _CollectKeyValues.Add(row[0].ToString());

                if (srmSideEffect.Equals("RegistryValue"))
                {
                    int split = target.IndexOf("\\\"");
                    if (split < 0)            // no value split out
                        _CollectKeyValues.Add(target);

                    else                      // value split out
                    {
                        string key = target.Substring(0, split);
                        string value = target.Substring(split + 1);
                        if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\""))
                            value = value.Substring(1, value.Length - 2);
                        _CollectValues.Add(new RegValuePath(key, value));
                    }
                }
            }
        }

        private void CollectValues(RegistryCollector reg)
        {
            CollectValues(reg, SystemView.Native);
            // On a 64-bit system each value is read a second time through the reverse view, so
            // values stored in either registry view are found; duplicate ids are dropped by
            // AddToRegValueList.
            if (App.Current.Architecture == Framework.SdOs.OsArchitecture.x64)
                CollectValues(reg, SystemView.Reverse);
        }
        private void CollectValues(RegistryCollector reg, SystemView view)
        {
            foreach (RegValuePath reqVal in _CollectValues) {
                // A failing value is logged with its key and name, and the loop moves on to the
                // next one.
                try { AddToRegValueList(reg.CollectValue(reqVal.Key, reqVal.Value, view)); }
                catch (Exception e)
                {
                    string logMsg = "Threat scan: Error collecting registry key [" + reqVal.Key + "] : \"" + reqVal.Value + "\": " + e.Message;
                    new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Info, logMsg).Write(reg.Db);
                }
            }
        }
        private void CollectKeys(RegistryCollector reg)
        {
            CollectKeyValues(reg, SystemView.Native);
            if (App.Current.Architecture == Framework.SdOs.OsArchitecture.x64)
                CollectKeyValues(reg, SystemView.Reverse);
        }
        private void CollectKeyValues(RegistryCollector reg, SystemView view)
        {
            foreach (string key in _CollectKeyValues)
            {
                try
                {
                    // Reads the key and its values, then keeps the id of every stored value under
                    // the returned key id that IsPresent reports; any exception for a key is
                    // dropped silently and the next key is tried.
                    long keyId = reg.CollectKeyValues(key, view);
                    foreach (StRegValue row in StRegValue.LookupAllByKey(reg.Db, keyId)) {
                        if (row.IsPresent())
                            AddToRegValueList(row.UID);
                    }
                }
                catch (Exception) {}
            }
        }
        private void AddToRegValueList(long id)
        {
            // An id of zero is never kept.
            if (id != 0 && _LpRegValues.ContainsKey(id) == false)
                _LpRegValues.Add(id, id);
        }
        private void SaveLpRegValues(Db db)
        {
            foreach (KeyValuePair<long, long> regValue in _LpRegValues)
                new SmrLpRegValue(regValue.Key).Write(db);
        }
        private void SaveLpRegValues(LpaData lpa)
        {
            lpa.AddRegValues(_LpRegValues.Keys);
        }

        internal static void SaveView(Db db)
        {
            Sql sql = new Sql(db, RegistryValueTbl.ToString());
            // Builds one text column from hive, path and value name joined by backslashes, e.g.
            // hive HKEY_LOCAL_MACHINE, path SOFTWARE\Foo and name Bar give
            // HKEY_LOCAL_MACHINE\SOFTWARE\Foo\Bar.
            sql.AddField(@"RegistryKeyTbl.HiveName_LTH || '\' || RegistryKeyTbl.Path_LTH || '\' || RegistryValueTbl.Name_LTH AS File");
            sql.AddFields(RegistryValueTbl.TypeName_LTH, RegistryValueTbl.Value_LTH);
            // Each value row is joined to its parent key by ParentKey equal to the key UID; with
            // no where clause the view covers every such value in the table, not only the ids
            // gathered here.
            sql.Join(SqlInst.JoinType.Inner, RegistryKeyTbl.UID_LTH, RegistryValueTbl.ParentKey_LTH);
            sql.AddOrderBy(RegistryKeyTbl.HiveName_LTH, SqlInst.OrderBy.Asc);
            sql.AddOrderBy(RegistryKeyTbl.Path_LTH, SqlInst.OrderBy.Asc);
            sql.AddOrderBy(RegistryValueTbl.Name_LTH, SqlInst.OrderBy.Asc);

            string view = "ThreatAnalysis_LT\\Registry_LT";
            // On runtime major version 2 the view is stored under a different name.
            if (Environment.Version.Major == 2)
                view = "LoadPoint_LT\\AllRegistry_LT";
                
            new ScGridView(sql, new ObjectName(), view).Write(db);
        }
    }
}
