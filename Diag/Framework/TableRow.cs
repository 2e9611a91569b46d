using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// A row of table TTbl held as an object: each property marked with FieldPropertyAttribute is
	/// one column (an enum property may also fill a second column with its name).
	/// </summary>
	public class TableRow<TRow, TTbl> where TTbl : Table
	{
		/// <summary>
		/// A mapped property and its columns.
		/// </summary>
		class Column
		{
			internal PropertyInfo Property;
			internal FieldPropertyAttribute Attribute;
		}

		static List<Column> _Columns;

		static List<Column> Columns
		{
			get
			{
				if (_Columns == null)
				{
					var columns = new List<Column>();
					foreach (var pi in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					{
						var attr = pi.GetCustomAttributes(typeof(FieldPropertyAttribute), true).FirstOrDefault() as FieldPropertyAttribute;
						if (attr != null)
						{
							columns.Add(new Column { Property = pi, Attribute = attr });
						}
					}
					_Columns = columns;
				}
				return _Columns;
			}
		}

		/// <summary>
		/// Table name of TTbl (the table class's name).
		/// </summary>
		public static string TableName { get { return typeof(TTbl).Name; } }

		/// <summary>
		/// Columns a property of at least this version of the database can have.
		/// </summary>
		static IEnumerable<Column> ColumnsFor(CommonDb db)
		{
			var sdDb = db as Db;
			foreach (var column in Columns)
			{
				if (sdDb != null && !string.IsNullOrEmpty(column.Attribute.MinDbVersion)
					&& !sdDb.CheckVersion(new SdVersion(SdVersion.Type.Sd, column.Attribute.MinDbVersion)))
				{
					continue;
				}
				yield return column;
			}
		}

		static bool IsRowId(string fieldName)
		{
			return fieldName.Equals("rowid", StringComparison.OrdinalIgnoreCase);
		}

		#region Lookup

		/// <summary>
		/// The first row; throws FieldNotFound when there is none.
		/// </summary>
		public static TRow Lookup(Db db)
		{
			return Lookup(db, null);
		}

		public static TRow Lookup(Db db, SqlWhere where)
		{
			var sql = new Sql(db, TableName);
			sql.Where = where;
			return Lookup(sql);
		}

		/// <summary>
		/// The first row, or defaultValue when there is none.
		/// </summary>
		public static TRow Lookup(Db db, SqlWhere where, TRow defaultValue)
		{
			try
			{
				return Lookup(db, where);
			}
			catch (FieldNotFound)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// The first row the select gives; without fields of its own it selects every mapped column.
		/// </summary>
		public static TRow Lookup(Sql sql)
		{
			var rows = Rows(sql);
			if (rows.Rows.Count == 0)
			{
				throw new FieldNotFound(string.Format("No row in {0} for {1}", TableName, sql));
			}
			return FromRow(rows.Rows[0]);
		}

		public static List<TRow> LookupList(Db db)
		{
			return LookupList(db, null);
		}

		public static List<TRow> LookupList(Db db, SqlWhere where)
		{
			var sql = new Sql(db, TableName);
			sql.Where = where;
			return LookupList(sql);
		}

		public static List<TRow> LookupList(Sql sql)
		{
			var list = new List<TRow>();
			foreach (DataRow row in Rows(sql).Rows)
			{
				list.Add(FromRow(row));
			}
			return list;
		}

		static DataTable Rows(Sql sql)
		{
			if (!sql.HasFields && string.IsNullOrEmpty(sql.SelectStr))
			{
				foreach (var column in ColumnsFor(sql.Db))
				{
					sql.AddField(TableName + "." + column.Attribute.FieldName + " AS " + column.Attribute.FieldName);
				}
			}
			return sql.ExecuteRows(DbException.Throw.Yes);
		}

		/// <summary>
		/// A row object filled from the columns of a result row that carry a mapped column's name.
		/// </summary>
		static TRow FromRow(DataRow row)
		{
			var item = (TRow)Activator.CreateInstance(typeof(TRow), true);
			foreach (var column in Columns)
			{
				var col = row.Table.Columns[column.Attribute.FieldName];
				if (col == null) { continue; }
				object value = row[col];
				if (value == null || value is DBNull) { continue; }
				column.Property.SetValue(item, ToPropertyType(column.Property.PropertyType, value), null);
			}
			return item;
		}

		static object ToPropertyType(Type type, object value)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value)) { return value; }
			if (target.IsEnum)
			{
				var text = value as string;
				long number;
				if (text != null && !long.TryParse(text, out number))
				{
					return Enum.Parse(target, text, true);
				}
				return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (target == typeof(bool) && value is string)
			{
				var text = (string)value;
				return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && target != typeof(DateTime))
			{
				return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			}
			return SdConvert.ChangeType(target, value);
		}

		#endregion

		#region Write

		/// <summary>
		/// The value written to a column for this row.
		/// </summary>
		object ValueOf(Column column, string fieldName)
		{
			object value = column.Property.GetValue(this, null);
			if (value is Enum && fieldName == column.Attribute.TextFieldName)
			{
				return EnumName((Enum)value);
			}
			return value;
		}

		/// <summary>
		/// The first declared name of an enum value (an enum may give other spellings of a value
		/// after it); a value with no name of its own gives ToString.
		/// </summary>
		static string EnumName(Enum value)
		{
			foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.GetValue(null).Equals(value))
				{
					return field.Name;
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Inserts the row and gives its rowid, which it also sets on a RowId property.
		/// </summary>
		public long Write(Db db)
		{
			using (var sql = new Sql(db, TableName))
			{
				Column rowIdColumn = null;
				foreach (var column in ColumnsFor(db))
				{
					if (IsRowId(column.Attribute.FieldName))
					{
						rowIdColumn = column;
						continue;
					}
					sql.AddField(column.Attribute.FieldName, ValueOf(column, column.Attribute.FieldName));
					if (column.Attribute.TextFieldName != null)
					{
						sql.AddField(column.Attribute.TextFieldName, ValueOf(column, column.Attribute.TextFieldName));
					}
				}
				long rowId = sql.Insert(DbException.Throw.Yes);
				if (rowIdColumn != null && rowIdColumn.Property.CanWrite)
				{
					rowIdColumn.Property.SetValue(this, ToPropertyType(rowIdColumn.Property.PropertyType, rowId), null);
				}
				return rowId;
			}
		}

		/// <summary>
		/// Sets the given columns, from this row's values, on the rows where selects.
		/// </summary>
		public void Update(Db db, List<Field> fields, SqlWhere where)
		{
			using (var sql = new Sql(db, TableName))
			{
				foreach (var field in fields)
				{
					var column = Columns.FirstOrDefault(c => c.Attribute.FieldName == field.Name || c.Attribute.TextFieldName == field.Name);
					if (column == null)
					{
						throw new FieldNotFound(string.Format("{0} has no property for {1}", typeof(TRow).Name, field));
					}
					sql.AddField(field.Name, ValueOf(column, field.Name));
				}
				sql.Where = where;
				sql.Update(DbException.Throw.Yes);
			}
		}

		#endregion
	}
}
