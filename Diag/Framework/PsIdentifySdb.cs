/*
 * Decides whether a diagnostic database describes the machine named by IdData, and runs follow-up
 * tasks when it does. IsMatch checks IdData against the computer name, the computer name joined to
 * the domain, the database's NIC IP addresses and, as a last resort, the first dot-separated part
 * of IdData. On a match with a data row, the database and row go to an IPsIdentifyTasks object,
 * which is either assigned directly or created lazily from a stored class name and assembly file
 * name. Update turns a DataTable column of identifier text into a column of these objects. Two
 * converters store IdData and the two task names as a JSON string array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Alvovio.Diag.DefineNS;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Factory;

namespace Alvovio.Diag.Framework
{
    [TypeConverter(typeof(PsIdentifySdbConverter))]
    [JsonConverter(typeof(PsIdentifySdbJsonConverter))]
    public class PsIdentifySdb
    {
        /// <summary>
        /// The identifier to match. A null value makes IsMatch return false, and ToString returns
        /// it unchanged.
        /// </summary>
        public string IdData { get; set; }

        /// <summary>
        /// The class name and assembly file name used to rebuild the task object. They are filled
        /// either by the Tasks setter or by the converters.
        /// </summary>
        private string _TaskFullClassName;
        private string _TaskAssembly;

        /// <summary>
        /// The cached task instance, built at most once per successful creation.
        /// </summary>
        private IPsIdentifyTasks _Tasks;

        public IPsIdentifyTasks Tasks
        {
            get 
            {
                if (_Tasks != null)
                    return _Tasks;

                // With no class name there is nothing to create, so unset tasks read as null
                // rather than as an error.
                if (_TaskFullClassName.IsNullOrEmpty())
                    return null;

                // A non-null result is cached in _Tasks, so later reads do not load the assembly
                // again.
                _Tasks = ObjectFactory.CreateFromFile<IPsIdentifyTasks>(_TaskAssembly, _TaskFullClassName);
                return _Tasks;
            }
            set
            {
                _Tasks = value;
                // Names already set, for example from deserialization, are kept; a null value
                // sets no names.
                if( _Tasks == null || !_TaskFullClassName.IsNullOrEmpty())
                    return;

                // Only the assembly's file name is kept, without its directory, so CreateFromFile
                // later receives a bare name such as "Tasks.dll".
                var t = _Tasks.GetType();
                _TaskFullClassName = t.FullName;
                _TaskAssembly = Path.GetFileName(t.Assembly.Location);
            }
        }


        public bool IsMatch(Alvovio.Help.DC.SdbFile sdbFile, bool useLocalHost, DataRow dataRow)
        {
            // The database is opened just for this check and disposed when it returns.
            using (var db = sdbFile.OpenDb())
            {
                return IsMatch(db, useLocalHost, dataRow );
            }
            
        }

        public bool IsMatch(Db db, bool useLocalHost, DataRow dataRow)
        {
            if (this.IdData == null)
                return false;
            // Both values default to empty strings when missing, so the Equals calls below never
            // see null.
            var compName = SdVar.Get<string>(db, "ComputerName", SdVarTbl.VarType.SdVar, string.Empty); 
            var domain = SdVar.Get<string>(db, @"DomainName.Nic", SdVarTbl.VarType.Registry, string.Empty);
            // For example, "pc1" with domain "corp.local" gives "pc1.corp.local". The comparisons
            // ignore case, so IdData "PC1.CORP.LOCAL" matches.
            var fullName = domain.IsNullOrEmpty() ? compName : string.Format(@"{0}.{1}", compName, domain);
            var match = compName.Equals(this.IdData, StringComparison.OrdinalIgnoreCase) || fullName.Equals(this.IdData, StringComparison.OrdinalIgnoreCase) 
                || IsIpMatch(PsIdentifySdb.GetIps(db), this.IdData, useLocalHost);
            if (!match && IdData.Contains("."))
            {
              string[] nameParts = this.IdData.Split('.');
              match = compName.Equals(nameParts[0], StringComparison.OrdinalIgnoreCase);
            }
            // Tasks run only for a match that has a row to act on.
            if (match && dataRow != null)
                Matched(db, dataRow);
            return match;
        }

        private void Matched(Db db, DataRow dataRow)
        {
            // Reading Tasks here may create the task object from its file on first use.
            if (Tasks == null)
                return;
            Tasks.Matched(db, dataRow);
        }

        private bool IsIpMatch(List<string> ips, string ip, bool useLocalHost)
        {
            if (useLocalHost)
                return ips.Contains(ip) || ip == "127.0.0.1" || ip == "::1";
            return ips.Contains(ip);
        }

        /// <summary>
        /// Reads the address field of NicIpTbl rows whose TypeI equals 3 and drops loopback
        /// entries. A DbException returns the addresses collected up to that point, which may be
        /// none.
        /// </summary>
        public static List<string> GetIps(Db db)
        {
            var ips = new List<string>();
            using (var sql = new Sql<NicIpTbl>(db))
            {
                sql.AddField(NicIpTbl.Address_LTH);
                sql.Where.And(NicIpTbl.TypeI, SqlWhere.Operator.Equal, 3);
                try
                {
                    var dt = sql.ExecuteRows();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Index 0 holds the only field added to the query.
                        string ip = dr.ItemArray[0].ToString();
                        if (ip != "127.0.0.1" && ip != "::1")
                            { ips.Add(ip); }
                        
                    }
                }
                catch (DbException) { }
            }
            return ips;
        }
        
        public override string ToString()
        {
            return this.IdData;
        }

        /// <summary>
        /// Fills a new column with one object per row, built from the text of the given column,
        /// with every row sharing the same tasks instance. The original column is then removed, and
        /// its name and caption move to the new column. The new column ends up last, so columns
        /// after the given index shift down by one. A DBNull cell becomes empty IdData.
        /// </summary>
        public static void Update(DataTable dataTable, int column, IPsIdentifyTasks tasks = null)
        {
            // The temporary name avoids a duplicate-name clash while the original column still
            // exists. Renaming has to wait until after RemoveAt.
            var column1 = new DataColumn("renameme", typeof(PsIdentifySdb));
            dataTable.Columns.Add(column1);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                dataRow[column1.ColumnName] = new PsIdentifySdb { IdData = dataRow[column].ToString(), Tasks = tasks };
            }

            var dataColumn = dataTable.Columns[column];
            var name = dataColumn.ColumnName;
            var caption = dataColumn.Caption;
            dataTable.Columns.RemoveAt(column);

            column1.Caption = caption;
            column1.ColumnName = name;
        }

        /// <summary>
        /// Rebuilds an object from the same JSON string-array text that the JSON converter writes.
        /// </summary>
        class PsIdentifySdbConverter : TypeConverter
        {

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value == null)
                    return null;

                // The array must have at least three elements: IdData, class name, then assembly
                // file name.
                var data = JsonConvert.DeserializeObject(value.ToString(), typeof(string[])) as string[];
                if (data != null)
                    return new PsIdentifySdb { IdData = data[0], _TaskFullClassName = data[1], _TaskAssembly = data[2] };
                return null;
            }


        }

        /// <summary>
        /// Writes the object as one JSON string whose content is itself a serialized array, for
        /// example "[\"pc1\",\"My.Tasks\",\"Tasks.dll\"]".
        /// </summary>
        class PsIdentifySdbJsonConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                PsIdentifySdb identify = (PsIdentifySdb)value;

                if (identify == null)
                { 
                    writer.WriteNull();
                    return;
                }
                var data = new[] { identify.IdData, identify._TaskFullClassName, identify._TaskAssembly };
                writer.WriteValue(JsonConvert.SerializeObject(data));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A JSON null token yields a null object.
                if (reader.Value == null)
                    return null;
                var data = JsonConvert.DeserializeObject(reader.Value.ToString(), typeof(string[])) as string[];
                if (data != null)
                    return new PsIdentifySdb { IdData = data[0], _TaskFullClassName = data[1], _TaskAssembly = data[2] };
                return null;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(PsIdentifySdb);
            }

        }
    }
}
