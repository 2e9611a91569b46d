/*
 * Runs one configured SQL query, either copying its rows into a destination table or streaming
 * them through the source, and records named views built from the same SQL. Each read of Sql,
 * ScoreSql or SubViewSql expands {key} placeholders: the owning list's ParentInsertStrings are
 * copied into a fresh map, this query's own InsertStrings compile over them, and the values are
 * substituted recursively. RunQuery calls CreateTable when DestTableName is set and MapView when
 * ViewPath is set. Failures are kept in Exception and reported rather than rethrown.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Markup;
using System;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework.PS
{
    [ContentProperty("RawSql")]
	public class DbQuery
	{
		public string DestTableName { get; set; }
        public string Version { get; set; }
        public string ReportKey { get; set; }
        public string ViewPath { get; set; }
        /// <summary>
        /// Set by the catch blocks below, and not reset by a later successful run.
        /// </summary>
        public Exception Exception { get; private set; }

		private readonly List<DbQueryColumn> _SQLAnywhereColumns = new List<DbQueryColumn>();
		public List<DbQueryColumn> SQLAnywhereColumns
		{
			get { return _SQLAnywhereColumns; }
		}

        public PsReportScore.AggregationType ScoreAggregation { get; set; } 
		/// <summary>
		/// Expanded on every read, which rebuilds the insert-string map each time; assigning stores
		/// the unexpanded text in RawSql.
		/// </summary>
		public string Sql
		{
			get { return ApplyInsertStrings(RawSql); }
			set { RawSql = value; }
		}

		public virtual string RawSql { get; set; }

		public string SQLAnywhereQuery { get; set; }
		public string ScoreQuery { get; set; }

		public string ScoreSql
		{
			get { return ApplyInsertStrings(ScoreQuery); }
			set { ScoreQuery = value; }
		}

		public string SubViewQuery { get; set; }

		public string SubViewSql
		{
			get { return ApplyInsertStrings(SubViewQuery, false); }
			set { SubViewQuery = value; }
		}

		private readonly List<IDbQueryInsertStrings> _InsertStrings = new List<IDbQueryInsertStrings>();
        public List<IDbQueryInsertStrings> InsertStrings
		{
			get { return _InsertStrings; }
		}

	    /// <summary>
	    /// Copied into the map before this query's own InsertStrings compile. The shown
	    /// implementations assign by key, so local keys replace parent ones.
	    /// </summary>
	    internal Dictionary<string, string> ParentInsertStrings { get; set; }

		private readonly Dictionary<string, string> _Views = new Dictionary<string, string>();
		public Dictionary<string, string> Views
		{
			get { return _Views; }
		}

		private string ApplyInsertStrings(string sql, bool include_view_subquery = true)
		{
			if (sql == null)
				return null;

            // Text with no '{' has nothing to replace, so the map is not built at all.
            if (sql.IndexOf('{') == -1)
                return sql;

            var map = new Dictionary<string, string>();
            if (ParentInsertStrings != null)
                map.AddRange(ParentInsertStrings);

            foreach (var query in InsertStrings)
                query.Compile(map);

            var sb = new StringBuilder();
            // Expansion goes at most five levels deep; a key whose value refers to itself stops
            // there with its placeholder text left in.
            ProcessInsertStrings(sb, sql, map, 5);
            return sb.ToString();
		}

        /// <summary>
        /// Copies the text up to each '{', reads the key up to the next '}', and treats a null
        /// remainder from BisectAt as "no such character". A known key is replaced by its value,
        /// which is processed one level deeper; an unknown key is written back with its braces.
        /// Example: with A = "x{B}" and B = "y", "SELECT {A}, {C}" becomes "SELECT xy, {C}".
        /// </summary>
        private void ProcessInsertStrings(StringBuilder b, string str, Dictionary<string, string> map, int max_recursion)
        {
            if (max_recursion == 0)
            {
                b.Append(str);
                return;
            }

            while (!String.IsNullOrEmpty(str))
            {
                string prefix = str.BisectAt('{', out str);
                b.Append(prefix);

                if (str != null)
                {
                    string key = str.BisectAt('}', out str);
                    string value;
                    if (map.TryGetValue(key, out value))
                        ProcessInsertStrings(b, value, map, max_recursion - 1);
                    else
                    {
                        // An unclosed '{' at the end is restored without a '}'.
                        b.Append("{" + key);
                        if (str != null)
                            b.Append("}");
                    }
                }
            }
        }

		/// <summary>
		/// CreateTable catches its own failures, so exceptions reaching this catch come mostly from
		/// MapView.
		/// </summary>
		protected internal virtual void RunQuery(IExecuteRows source_db, Db destination_db, List<int> sqlErrorsDoNotReport)
		{
            try
            {
                if (!String.IsNullOrEmpty(DestTableName))
                    CreateTable(source_db, destination_db, sqlErrorsDoNotReport);

                if (!String.IsNullOrEmpty(ViewPath))
                    MapView(destination_db);
            }
            catch (Exception e)
            {
                Exception = e;
                e.ReportTo(ReportException.To.AlvovioAndDb, destination_db, "Check StDb pings for possible info");
            }
		}

        /// <summary>
        /// Streams rows into DestTableName through the source itself. A SqlWithColumns source gets
        /// SQLAnywhereQuery when it is non-empty, else Sql, together with the column list. A source
        /// that does not implement IExecuteRowsStreamingColumns runs nothing, and neither does any
        /// other streaming type. Views are then mapped against a Db opened from
        /// Globals.UserSdb.Current and disposed afterwards.
        /// </summary>
        public void RunQuery(IExecuteRowsStreaming sourceDb, List<int> sqlErrorsDoNotReport)
        {
            try
            {
                ExecuteRowsStreamingType executeType = sourceDb.ExecuteRowsStreamingType;
                switch (executeType)
                {
                    case ExecuteRowsStreamingType.Sql:
                        sourceDb.ExecuteRowsStreaming(this.DestTableName, this.Sql);
                        break;
                    case ExecuteRowsStreamingType.SqlWithColumns:
                        IExecuteRowsStreamingColumns columnsSource = sourceDb as IExecuteRowsStreamingColumns;
                        var sql = String.IsNullOrEmpty(SQLAnywhereQuery) ? this.Sql : SQLAnywhereQuery;
                        if (columnsSource != null)
                            columnsSource.ExecuteRowsStreaming(this.DestTableName, sql, this.SQLAnywhereColumns);
                        break;
                }
                if (string.IsNullOrEmpty(ViewPath)) return;

                using (Db dataSionAccessDb = Globals.UserSdb.Current.OpenDb())
                {
                    MapView(dataSionAccessDb);
                }
            }
            catch (SqlException ex)
            {
                this.Exception = ex;
                // SQL errors always go to the Db log, and also to Alvovio unless one of the error
                // numbers is in sqlErrorsDoNotReport.
                ReportException.To reportTo = ReportException.To.Db;
                if (this.IsErrorReportedToAlvovio(ex, sqlErrorsDoNotReport))
                {
                    reportTo |= ReportException.To.Alvovio;
                }
                ex.ReportTo(reportTo, string.Format("SqlException exception errors {0} query = {1}", this.GetErrorsAsString(ex), this.Sql));
            }
            catch (Exception e)
            {
                this.Exception = e;
                e.ReportTo(ReportException.To.AlvovioAndDb, string.Format("Exception for query = {0}", this.Sql));
            }
        }

        /// <summary>
        /// Null when no columns are configured; otherwise entries such as "Count|System.Int32",
        /// taken from DbQueryColumn.ToString.
        /// </summary>
        public List<string> Columns
        {
            get
            {
                if (SQLAnywhereColumns.Count == 0)
                    return null;

                return SQLAnywhereColumns.ConvertAll(column => column.ToString());
            }
        }

	    /// <summary>
	    /// With no source_db the query runs on destination_db itself; otherwise it runs on
	    /// source_db, using SQLAnywhereQuery for SQL Anywhere sources. The rows are inserted under
	    /// DestTableName, errors are stored and reported, and the DataTable is disposed on every
	    /// path.
	    /// </summary>
	    private void CreateTable(IExecuteRows source_db, Db destination_db, List<int> sqlErrorsDoNotReport)
	    {
	        DataTable data_table = new DataTable();

	        try
	        {
	            if (source_db == null)
	            {
	                using (var execSql = new Sql(destination_db))
	                {
	                    execSql.SelectStr = this.Sql;
	                    data_table = execSql.ExecuteRows(0);
	                }
	            }
	            else
	            {
	                var s = this.Sql;
	                // Only a null SQLAnywhereQuery falls back to Sql. An empty one is kept and
	                // reaches the empty check, which logs a diagnostic entry and skips the query.
	                if (source_db.IsSQLAnywhere)
	                    s = SQLAnywhereQuery ?? this.Sql;

	                if (s.IsNullOrEmpty())
	                {
	                    new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Diagnostic, "Not executing Sql query which IsNullOrEmpty").Write(destination_db);
	                    return;
	                }

	                data_table = source_db.ExecuteRows(s, null, Columns);
	            }

	            data_table.TableName = DestTableName;
	            data_table.Insert(destination_db);
	        }
	        catch (SqlException ex)
	        {
	            this.Exception = ex;
	            ReportException.To reportTo = ReportException.To.Db;
	            if (this.IsErrorReportedToAlvovio(ex, sqlErrorsDoNotReport))
	            {
	                reportTo |= ReportException.To.Alvovio;
	            }
	            ex.ReportTo(reportTo, destination_db, string.Format("SqlException exception errors {0} query = {1}", this.GetErrorsAsString(ex), this.Sql));
	        }
	        catch (Exception e)
	        {
	            this.Exception = e;
	            e.ReportTo(ReportException.To.AlvovioAndDb, destination_db, string.Format("Exception for query = {0}", this.Sql));
            }
	        finally
	        {
                data_table.Dispose();
	        }
	    }

	    /// <summary>
	    /// Error numbers in the list stop reporting to Alvovio for the whole exception; a null list
	    /// means report everything.
	    /// </summary>
	    private bool IsErrorReportedToAlvovio(SqlException ex, List<int> sqlErrorsDoNotReport)
	    {
	        if (sqlErrorsDoNotReport == null)
	            return true;

	        foreach (SqlError err in ex.Errors)
	        {
	            if (sqlErrorsDoNotReport.Contains(err.Number))
	                return false;
	        }

	        return true;
	    }

	    private string GetErrorsAsString(SqlException ex)
	    {
	        StringBuilder errors = new StringBuilder();
	        
            foreach (SqlError err in ex.Errors)
	        {
	            errors.AppendDelimited(string.Format("Error: {0}, Message {1}", err.Number, err.Message), ", ");
	        }
	        
            return errors.ToString();
	    }

	    /// <summary>
	    /// Adds Views entries that map a path to the expanded Sql. When ViewPath contains
	    /// {SubView}, one entry is added per name from SubViewQuery, and none when SubViewQuery is
	    /// empty. ApplyInsertStrings leaves {SubView} in Sql unless an insert string has that key.
	    /// Example: ViewPath "Logs/{SubView}" and name "a\b" give the key "Logs/a/b", with the
	    /// escaped name in the SQL.
	    /// </summary>
	    private void MapView(Db db)
		{
			IEnumerable<string> sub_names = null;

			if (!String.IsNullOrEmpty(SubViewQuery))
				sub_names = GetSubViewNames(db);

			if (ViewPath.Contains("{SubView}"))
			{
				if (sub_names != null)
					foreach (var name in sub_names)
                        Views[ViewPath.Replace("{SubView}", name.Replace('\\', '/'))] = this.Sql.Replace("{SubView}", SqlInst.EscapeValues(name));
			}
			else
				Views [ViewPath] = this.Sql;
		}

		/// <summary>
		/// Collects column 0 of each row as text. Any exception is swallowed, and the names read so
		/// far, possibly none, are returned.
		/// </summary>
		private IEnumerable<string> GetSubViewNames(Db db)
		{
			var list = new List<string>();

			try
			{
				using (var sql = new Sql(db))
				{
					sql.SelectStr = SubViewSql;
					foreach (DataRow row in sql.ExecuteRows(0).Rows)
						list.Add(row[0].ToString());
				}
			}
			catch
			{
			}

			return list;
		}
    }

    /// <summary>
    /// ToString gives "Name|Type.FullName", or just Name when Type is null; Type defaults to
    /// string.
    /// </summary>
    public class DbQueryColumn
    {
        public String          Name       { get; set; }
        public Type            Type       { get; set; }
        public String          MinVersion { get; set; }

        public DbQueryColumn() { this.Type = typeof(String); }

        public override string ToString()
        {
            return Name + EncodeType();
        }

        private string EncodeType()
        {
            if (Type == null)
                return "";

            return string.Format("|{0}", Type.FullName);
        }
    }

    [ContentProperty("Content")]
    public class DbQueryInsertString : IDbQueryInsertStrings
    {
        public string Key { get; set; }
        public string Content { get; set; }

        /// <summary>
        /// Sets map[Key] to Content, replacing any earlier value under that key.
        /// </summary>
        public void Compile(Dictionary<string, string> map)
        {
            map[Key] = Content;
        }
    }

    /// <summary>
    /// Turns each public static or instance string field and property of a loaded class into a key
    /// named after the member, skipping null values. Load or lookup failures are reported to the
    /// user, and the map keeps whatever was filled so far.
    /// </summary>
    public class DbQueryInsertStringLibrary : IDbQueryInsertStrings
    {
        public string Assembly { get; set; }
        public string Class { get; set; }

        public void Compile(Dictionary<string, string> map)
        {
            try
            {
                Type type = VerifiedAssembly.LoadFromExeDir(Assembly).GetType(Class);

                // Static classes are abstract in reflection, so CreateInstance returns null for
                // them and only static members can be read.
                if(type.IsClass)
                {
                    object instance = CreateInstance(type);
                    
                    MapFields(type, instance, map);
                    MapProperties(type, instance, map);
                }
            }
            catch (Exception e)
            {
                e.ReportToUser(null, true);
            }
        }

        private void MapFields(Type t, object o, Dictionary<string, string> map)
        {
            var fields = t.GetFields(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);

            foreach (var f in fields)
                if(f.FieldType == typeof(string))
                {
                    object value = f.GetValue(o);
                    if (value != null)
                        map[f.Name] = value.ToString();
                }
        }

        /// <summary>
        /// Each read is guarded on its own, so an indexed property or a throwing getter is skipped.
        /// </summary>
        private void MapProperties(Type t, object o, Dictionary<string, string> map)
        {
            var fields = t.GetProperties(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);

            foreach (var f in fields)
                if (f.PropertyType == typeof(string))
                {
                    try
                    {
                        object value = f.GetValue(o, null);
                        if (value != null)
                            map[f.Name] = value.ToString();
                    }
                    catch 
                    {
                        // uses optional parameters
                    }
                }
        }

        /// <summary>
        /// Returns null for abstract types, or when construction through the parameterless
        /// constructor throws.
        /// </summary>
        private object CreateInstance(Type type)
        {
            if(!type.IsAbstract)
            {
                try
                {
                    return Activator.CreateInstance(type);
                }
                catch
                {}
            }

            return null;
        }
    }
}
