/*
 * Captures the static properties of WinForms SystemInformation as name/value variables and derives
 * a typed SystemInformation record from them. OnPreCollect reads the values once by reflection:
 * all public properties on Windows, or only those named in DbVar on Linux. It also copies the
 * primary monitor size into OsInfo. Run then writes each variable in a transaction, reads selected
 * ones back from the database to build the record, and defines a grid view of the WinForm
 * variables.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Help.DC
{
    public class ScSystemInformation : MultiThreadCollector
    {
        /// <summary>
        /// Stays null until OnPreCollect fills it; being non-null is what makes later calls return
        /// at once.
        /// </summary>
        List<SdVar> _Properties;
        bool _IsLinux;
        public override string ProgressOperation
        {
            get { return "ScSystemInformationDescription_LT"; }
        }

        internal enum DbVar
        {
            BootMode,
            DbcsEnabled,
            TerminalServerSession,
            ComputerName,
            UserDomainName,
            UserName,
            Network,
            Secure,
        }


        public ScSystemInformation()
        {
            _IsLinux = false;
        }

        /// <summary>
        /// Passing true limits collection to the names in DbVar.
        /// </summary>
        public ScSystemInformation(bool isLinux)
        {
            _IsLinux = isLinux;
        }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            PreCollect();
            // A variable that fails to write is skipped so that the rest still get written.
            foreach (var field in _Properties)
            {
                try
                {
                    field.Write(Db);
                }
                catch { }
            }

            // Must follow the writes above, because Get reads these values back from the database.
            WriteSystemInformation(Db);
            WriteView();

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Completed;
        }

        public override void OnPreCollect()
        {
            if (_Properties != null) return;

            _Properties = new List<SdVar>();
            var type = typeof(System.Windows.Forms.SystemInformation);
            IEnumerable<PropertyInfo> names;
            if (!_IsLinux)
            {
                names = type.GetProperties();
            }
            else
            {
                names = GetLinuxProperties(type); //get all required properties for Linux system. 
            }
            foreach (var propertyInfo in names)
            {
                try
                {
                    var field = new SdVar();
                    field.Source = new ObjectName(this).Name;
                    field.VarType = SdVarTbl.VarType.WinForm;
                    field.Name = propertyInfo.Name;
                    // GetValue(null, null) reads a static property. A null value or a throwing
                    // getter lands in the catch, and that property is skipped.
                    field.Value = propertyInfo.GetValue(null, null).ToString();
                    _Properties.Add(field);

                    // PrimaryMonitorSize is also split into height and width strings on OsInfo.
                    if (propertyInfo.Name.Equals("PrimaryMonitorSize"))
                    {
                        var size = (System.Drawing.Size)propertyInfo.GetValue(null, null);
                        OsInfo.Current.PrimaryHeight = size.Height.ToString();
                        OsInfo.Current.PrimaryWidth = size.Width.ToString();
                    }
                }
                catch (Exception) { }
            }
        }

        private IEnumerable<PropertyInfo> GetLinuxProperties(Type type) 
        {
            var names = new List<PropertyInfo>();
            foreach (string p in Enum.GetNames(typeof(DbVar)))
            {
                try
                {
                    // GetProperty returns null for a name the type lacks; such null entries throw
                    // in OnPreCollect's loop and are skipped there.
                    names.Add(type.GetProperty(p));
                }
                catch { }
            }
            return names;
        }

        private void WriteSystemInformation(Db db)
        {
            new Alvovio.Diag.Os.SystemInformation
            {
                // Network and Secure are collected on Linux but are not used in this record.
                BootMode = Get<System.Windows.Forms.BootMode>(db, DbVar.BootMode),
                DbcsEnabled = Get<bool>(db, DbVar.DbcsEnabled),
                TerminalServerSession = Get<bool>(db, DbVar.TerminalServerSession),
                ComputerName = Get<string>(db, DbVar.ComputerName),
                UserDomainName = Get<string>(db, DbVar.UserDomainName),
                UserName = Get<string>(db, DbVar.UserName),
            }.Write(db, false);
        }

        /// <summary>
        /// Any failure to read or convert yields default(T), for example false for bool and null
        /// for string.
        /// </summary>
        private T Get<T>(Db db, DbVar dbVarName)
        {
            try
            {
                return SdVar.Get<T>(db, dbVarName.ToString(), SdVarTbl.VarType.WinForm);
            }
            catch (Exception) { }
            return default(T);
        }

        internal void WriteView()
        {
            var sql = new Sql(Db, SdVarTbl.ToString());
            sql.AddFields(SdVarTbl.Name, SdVarTbl.Value);
            // The two Or conditions select rows of either the WinFormBool or the WinForm type;
            // rows with the same name are ordered by value.
            sql.Where.Or(SdVarTbl.VarTypeI, SqlWhere.Operator.Equal, (int)SdVarTbl.VarType.WinFormBool);
            sql.Where.Or(SdVarTbl.VarTypeI, SqlWhere.Operator.Equal, (int)SdVarTbl.VarType.WinForm);
            sql.AddOrderBy(SdVarTbl.Name, SqlInst.OrderBy.Ascending);
            sql.AddOrderBy(SdVarTbl.Value, SqlInst.OrderBy.Ascending);

            new ScGridView(sql, new ObjectName(this), "Os_LT\\Info_LT\\SystemMetrics_LT").Write(Db);
        }
    }
}
