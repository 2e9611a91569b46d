/*
 * Collects the environment variables of this process and of the machine, writes them as OsVar
 * rows, then records a grid view over them. OnPreCollect takes the snapshot once and keeps it; Run
 * writes every entry inside one transaction and adds the view before closing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Stores the environment variables: those of this process as Environment and the machine
    /// ones as EnvironmentSystem.
    /// </summary>
    public class OsDosEnvironment : Alvovio.Help.DC.MultiThreadCollector
    {
        /// <summary>
        /// Pairs each variable with the type it is stored under; a name set in both scopes appears
        /// twice, once per type.
        /// </summary>
        List<KeyValuePair<OsVarTbl.VarType, DictionaryEntry>> _Variables;

        public override String ProgressOperation
        {
            get { return "OsDosEnvironmentDescription_LT"; }
        }

        public override void OnPreCollect()
        {
            if (_Variables != null)
                return;

            var variables = new List<KeyValuePair<OsVarTbl.VarType, DictionaryEntry>>();
            foreach (DictionaryEntry entry in Environment.GetEnvironmentVariables())
                variables.Add(new KeyValuePair<OsVarTbl.VarType, DictionaryEntry>(OsVarTbl.VarType.Environment, entry));
            foreach (DictionaryEntry entry in Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine))
                variables.Add(new KeyValuePair<OsVarTbl.VarType, DictionaryEntry>(OsVarTbl.VarType.EnvironmentSystem, entry));
            _Variables = variables;
        }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            PreCollect();

            // One OsVar is reused for every row, its fields overwritten before each Write; every
            // row is marked SystemView.Bit32.
            OsVar item = new OsVar();
            item.SystemView = SystemView.Bit32;
            foreach (var variable in _Variables)
            {
                item.VarType = variable.Key;
                // Convert.ToString turns a null into an empty string.
                item.Name = Convert.ToString(variable.Value.Key);
                item.Value = Convert.ToString(variable.Value.Value);
                item.Write(Db);
            }
            WriteView(Db, new ObjectName(this));
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.ProgramFinished;
        }

        /// <summary>
        /// The grid of all environment variables, the Windows folders (EnvironmentUser) included.
        /// </summary>
        public static void WriteView(Db db, ObjectName source)
        {
            Sql sqz = new Sql(db, OsVarTbl.ToString());
            sqz.AddFields(OsVarTbl.Name_LTH, OsVarTbl.Value_LTH, OsVarTbl.Type_LTHD);
            sqz.AddOrderBy(OsVarTbl.Name_LTH, Sql.OrderBy.Ascending);
            // The three Or terms accept any of these types, so the view also shows EnvironmentUser
            // rows, which Run does not write.
            sqz.Where.Or(OsVarTbl.Type_LTHD, SqlWhere.Operator.Equal, "Environment_LT");
            sqz.Where.Or(OsVarTbl.Type_LTHD, SqlWhere.Operator.Equal, "EnvironmentSystem_LT");
            sqz.Where.Or(OsVarTbl.Type_LTHD, SqlWhere.Operator.Equal, "EnvironmentUser_LT");
            new ScGridView(sqz, source, @"Os_LT\Info_LT\Environment_LT").Write(db);
        }
    }
}
