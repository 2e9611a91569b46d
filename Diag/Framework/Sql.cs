using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Text helpers for SQL written by hand.
	/// </summary>
	public class SqlBase
	{
		/// <summary>
		/// Doubles single quotes, so the text can stand inside a quoted literal: "it's" gives
		/// "it''s".
		/// </summary>
		public static string EscapeValues(string value)
		{
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		/// <summary>
		/// A comma separated list of numbers, for IN ( ... ): {1, 2} gives "1,2".
		/// </summary>
		public static string EscapeValues(IEnumerable<long> values)
		{
			return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
		}

		public static string EscapeValues(IEnumerable<int> values)
		{
			return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
		}

		/// <summary>
		/// A comma separated list of quoted, escaped texts, for IN ( ... ): {"a", "b"} gives
		/// "'a','b'".
		/// </summary>
		public static string EscapeValues(IEnumerable<string> values)
		{
			return string.Join(",", values.Select(v => "'" + EscapeValues(v) + "'").ToArray());
		}

		/// <summary>
		/// A value written as a SQL literal.
		/// </summary>
		internal static string Literal(object value)
		{
			if (value == null || value is DBNull) { return "NULL"; }
			if (value is Enum) { return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture); }
			if (value is bool) { return (bool)value ? "1" : "0"; }
			if (value is DateTime) { return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'"; }
			if (value is int || value is long || value is short || value is byte || value is uint || value is ulong
				|| value is double || value is float || value is decimal)
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			var name = value as ObjectName;
			return "'" + EscapeValues(name != null ? name.Name : value.ToString()) + "'";
		}
	}

	/// <summary>
	/// Parts of a statement named by the statement builder.
	/// </summary>
	public partial class SqlInst
	{
		public enum JoinType
		{
			Inner, InnerJoin = Inner,
			LeftOuter, Left = LeftOuter, LeftJoin = LeftOuter,
		}

		/// <summary>
		/// Sort direction. AccessOrder runs in ascending, ModificationOrder in descending order.
		/// </summary>
		public enum OrderBy
		{
			Ascending, Asc = Ascending, Acsending = Ascending, AccessOrder = Ascending,
			Descending, Desc = Descending, ModificationOrder = Descending,
		}

		public enum Keyword
		{
			Distinct, DISTINCT = Distinct,
		}

		/// <summary>
		/// The items joined by the delimiter: {"a", "b"} with ", " gives "a, b".
		/// </summary>
		public static string Delimit(IEnumerable<string> items, string delimiter)
		{
			return string.Join(delimiter, items.ToArray());
		}
	}

	/// <summary>
	/// A statement on one table of a Db: the fields added are selected, or given values to
	/// insert or update; Where, joins and order by refine it. Values are bound as parameters.
	/// Callers hold it as SqlInst or as Sql.
	/// </summary>
	public partial class SqlInst : SqlBase, IDisposable
	{
		readonly List<string> _Fields = new List<string>();
		readonly List<KeyValuePair<string, object>> _Values = new List<KeyValuePair<string, object>>();
		readonly List<string> _Joins = new List<string>();
		SqlWhere _Where;

		public string TableName { get; private set; }
		public List<string> OrderByList { get; private set; }
		/// <summary>Pairs of field name and converter type name, for the views that show the rows.</summary>
		public List<string[]> FieldConverters { get; set; }
		public List<string> FieldsNotDisplayed { get; set; }
		public List<FieldDisplayType> FieldDisplayTypes { get; set; }

		public SqlWhere Where
		{
			get { return _Where ?? (_Where = new SqlWhere()); }
			set { _Where = value; }
		}

		public SqlInst(CommonDb db, string tableName)
		{
			Db = db;
			TableName = tableName;
			OrderByList = new List<string>();
		}

		public SqlInst(CommonDb db)
			: this(db, null)
		{
		}

		public CommonDb Db { get; set; }

		/// <summary>
		/// A whole select written by hand; when set it is run instead of the built one.
		/// </summary>
		public string SelectStr { get; set; }

		public void Dispose()
		{
		}

		#region Fields

		public SqlInst AddField(Field field) { _Fields.Add(field.NewName == null ? field.ToString() : field + " AS " + field.NewName); return this; }
		public SqlInst AddField(string field) { _Fields.Add(field); return this; }
		/// <summary>
		/// Adds a value to insert or update; gives this Sql, so adds can be chained.
		/// </summary>
		public SqlInst AddField(Field field, object value) { return AddField(field.Name, value); }
		public SqlInst AddField(string field, object value) { _Values.Add(new KeyValuePair<string, object>(field, value)); return this; }
		public void AddFields(params Field[] fields) { foreach (var f in fields) { AddField(f); } }
		public void AddFields(IEnumerable<Field> fields) { foreach (var f in fields) { AddField(f); } }
		public void AddFields(params string[] fields) { _Fields.AddRange(fields); }

		public void AddFieldKeyword(Field field, Keyword keyword)
		{
			_Fields.Add(KeywordText(keyword) + " " + field.ToString());
		}

		static string KeywordText(Keyword keyword)
		{
			return "DISTINCT";
		}

		internal bool HasFields { get { return _Fields.Count > 0; } }

		#endregion

		public void Join(JoinType type, Field joinField, Field onField)
		{
			_Joins.Add(string.Format("{0} JOIN {1} ON {2} = {3}", type == JoinType.Inner ? "INNER" : "LEFT OUTER",
				joinField.TableName, joinField, onField));
		}

		/// <summary>
		/// A join written by hand, placed after the ones before it.
		/// </summary>
		public void Join(string join)
		{
			_Joins.Add(join);
		}

		public void AddOrderBy(string field, OrderBy order = OrderBy.Ascending)
		{
			OrderByList.Add(field + (order == OrderBy.Descending ? " DESC" : " ASC"));
		}

		public void AddOrderBy(Field field, OrderBy order = OrderBy.Ascending)
		{
			OrderByList.Add(field.ToString() + (order == OrderBy.Descending ? " DESC" : " ASC"));
		}

		/// <summary>
		/// An entry for FieldConverters: the field's column name and the converter's type name.
		/// </summary>
		public static string[] DescribeConverter(Field field, Type converter)
		{
			return new string[] { field.Name, converter.FullName };
		}

		#region Statement text

		/// <summary>
		/// The select, with values as parameters added to parameters, or as literals when that is
		/// null.
		/// </summary>
		internal string SelectSql(List<KeyValuePair<string, FieldValue>> parameters)
		{
			if (!string.IsNullOrEmpty(SelectStr)) { return SelectStr; }
			var sb = new StringBuilder("SELECT ");
			sb.Append(_Fields.Count == 0 ? "*" : string.Join(", ", _Fields.ToArray()));
			sb.Append(" FROM ").Append(TableName);
			foreach (var join in _Joins)
			{
				sb.Append(' ').Append(join);
			}
			AppendWhere(sb, parameters);
			if (OrderByList.Count > 0)
			{
				sb.Append(" ORDER BY ").Append(string.Join(", ", OrderByList.ToArray()));
			}
			return sb.ToString();
		}

		void AppendWhere(StringBuilder sb, List<KeyValuePair<string, FieldValue>> parameters)
		{
			if (_Where != null && !_Where.IsEmpty)
			{
				sb.Append(" WHERE ").Append(_Where.Build(parameters));
			}
		}

		/// <summary>
		/// The select as text, values written as literals.
		/// </summary>
		public override string ToString()
		{
			return SelectSql(null);
		}

		#endregion

		#region Running

		/// <summary>
		/// Runs the select; on a database error throws unless told not to, then gives an empty
		/// table.
		/// </summary>
		public DataTable ExecuteRows(DbException.Throw isThrow = DbException.Throw.Yes)
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			string sql = SelectSql(parameters);
			try
			{
				return Db.SqlDataTable(sql, parameters);
			}
			catch (DbException)
			{
				if (isThrow != DbException.Throw.No) { throw; }
				return new DataTable(TableName);
			}
		}

		/// <summary>
		/// Runs the select limited to maxRows rows (0: all rows).
		/// </summary>
		public DataTable ExecuteRows(int maxRows)
		{
			if (maxRows <= 0) { return ExecuteRows(DbException.Throw.Yes); }
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			string sql = string.Format("SELECT * FROM ({0}) LIMIT {1}", SelectSql(parameters), maxRows);
			return Db.SqlDataTable(sql, parameters);
		}

		/// <summary>
		/// Runs a select written by hand on this Sql's Db.
		/// </summary>
		public DataTable ExecuteRows(string sql, DbException.Throw isThrow)
		{
			return ExecuteRows(Db, sql, isThrow);
		}

		public bool IsRowsReturned()
		{
			return ExecuteRows().Rows.Count > 0;
		}

		/// <summary>
		/// Number of rows the select gives.
		/// </summary>
		public int RowCount()
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			string sql = string.Format("SELECT COUNT(*) FROM ({0})", SelectSql(parameters));
			return Convert.ToInt32(Db.ExecuteScalar(sql, parameters));
		}

		/// <summary>
		/// First column of the first row, or default(T) when there is none.
		/// </summary>
		public T ExecuteScalar<T>()
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			return SdConvert.ChangeType<T>(Db.ExecuteScalar(SelectSql(parameters), parameters));
		}

		public T ExecuteScalar<T>(string sql)
		{
			return ExecuteScalar<T>(Db, sql);
		}

		/// <summary>
		/// Inserts one row of the values added; gives its rowid, or -1 when it failed and isThrow
		/// is No.
		/// </summary>
		public long Insert(DbException.Throw isThrow = DbException.Throw.Yes)
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			var names = new List<string>();
			foreach (var value in _Values)
			{
				names.Add(value.Key);
				SqlWhere.Value(value.Value, parameters);
			}
			string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName,
				string.Join(", ", names.ToArray()), string.Join(", ", parameters.Select(p => p.Key).ToArray()));
			return Run(sql, parameters, isThrow) < 0 ? -1 : Db.LastInsertRowId();
		}

		/// <summary>
		/// Sets the values added on the rows Where selects; gives the number of rows changed.
		/// </summary>
		public int Update(DbException.Throw isThrow = DbException.Throw.Yes)
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			var sets = new List<string>();
			foreach (var value in _Values)
			{
				sets.Add(value.Key + " = " + SqlWhere.Value(value.Value, parameters));
			}
			var sb = new StringBuilder();
			sb.AppendFormat("UPDATE {0} SET {1}", TableName, string.Join(", ", sets.ToArray()));
			AppendWhere(sb, parameters);
			return Run(sb.ToString(), parameters, isThrow);
		}

		/// <summary>
		/// Deletes the rows Where selects (all rows when Where is empty).
		/// </summary>
		public int Delete(DbException.Throw isThrow = DbException.Throw.Yes)
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			var sb = new StringBuilder("DELETE FROM " + TableName);
			AppendWhere(sb, parameters);
			return Run(sb.ToString(), parameters, isThrow);
		}

		/// <summary>
		/// Deletes the rows where selects; false when the delete failed.
		/// </summary>
		public bool TryDelete(SqlWhere where)
		{
			Where = where;
			return Delete(DbException.Throw.No) >= 0;
		}

		/// <summary>
		/// Deletes the row with this rowid; false when the delete failed.
		/// </summary>
		public bool TryDelete(long rowId)
		{
			return TryDelete(new SqlWhere().And(new Field(TableName, "rowid"), SqlWhere.Operator.Equal, rowId));
		}

		int Run(string sql, List<KeyValuePair<string, FieldValue>> parameters, DbException.Throw isThrow)
		{
			try
			{
				return Db.ExecuteNonScalar(sql, parameters, false);
			}
			catch (DbException)
			{
				if (isThrow != DbException.Throw.No) { throw; }
				return -1;
			}
		}

		#endregion

		public void TransactionBegin() { TransactionBegin(Db); }
		public void TransactionEnd() { TransactionEnd(Db); }

		#region Static

		public static int ExecuteNonScalar(CommonDb db, string sql)
		{
			return db.ExecuteNonScalar(sql, false);
		}

		public static T ExecuteScalar<T>(CommonDb db, string sql)
		{
			return SdConvert.ChangeType<T>(db.ExecuteScalar(sql, false));
		}

		public static DataTable ExecuteRows(CommonDb db, string sql, DbException.Throw isThrow = DbException.Throw.Yes)
		{
			try
			{
				return db.SqlDataTable(sql, null, false);
			}
			catch (DbException)
			{
				if (isThrow != DbException.Throw.No) { throw; }
				return new DataTable();
			}
		}

		/// <summary>
		/// True when the table has at least one row.
		/// </summary>
		public static bool HasRows(CommonDb db, string tableName)
		{
			return ExecuteRows(db, string.Format("SELECT 1 FROM {0} LIMIT 1", tableName)).Rows.Count > 0;
		}

		/// <summary>
		/// Starts a transaction; nested calls only count, and the outermost TransactionEnd
		/// commits.
		/// </summary>
		public static void TransactionBegin(CommonDb db)
		{
			if (db.TransactionParents == null) { db.TransactionParents = new List<string>(); }
			if (db.TransactionParents.Count == 0)
			{
				db.ExecuteNonScalar("BEGIN TRANSACTION", false);
				db.IsTransactionInProgress = true;
			}
			db.TransactionParents.Add(string.Empty);
		}

		public static void TransactionEnd(CommonDb db)
		{
			if (db.TransactionParents == null || db.TransactionParents.Count == 0) { return; }
			db.TransactionParents.RemoveAt(db.TransactionParents.Count - 1);
			if (db.TransactionParents.Count == 0)
			{
				db.IsTransactionInProgress = false;
				db.ExecuteNonScalar("COMMIT TRANSACTION", false);
			}
		}

		/// <summary>
		/// Rolls back the whole transaction, however deeply it is nested.
		/// </summary>
		public static void TransactionRollBack(CommonDb db)
		{
			if (!db.IsTransactionInProgress) { return; }
			db.TransactionParents.Clear();
			db.IsTransactionInProgress = false;
			db.ExecuteNonScalar("ROLLBACK TRANSACTION", false);
		}

		/// <summary>
		/// Ends any transaction left open (after an error), discarding its changes.
		/// </summary>
		public static void TransactionReset(CommonDb db)
		{
			try
			{
				TransactionRollBack(db);
			}
			catch (DbException)
			{
			}
		}

		#endregion
	}

	public class Sql : SqlInst
	{
		public Sql(CommonDb db, string tableName)
			: base(db, tableName)
		{
		}

		public Sql(CommonDb db)
			: base(db)
		{
		}
	}

	/// <summary>
	/// A Sql on the table of table class T.
	/// </summary>
	public class Sql<T> : Sql where T : Table
	{
		public Sql(CommonDb db)
			: base(db, typeof(T).Name)
		{
		}
	}
}
