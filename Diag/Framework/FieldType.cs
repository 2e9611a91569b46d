using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Column type of a table field, given by FieldEnumAttribute. Several names are spellings of
	/// one SQL type; GetSqlType gives the type text used in Create table.
	/// </summary>
	public enum FieldType
	{
		String, Text, STR, NVarChar100,
		Integer, Int, INT, Int32, INTX,
		BigInteger, Long, LONG, Int64, ForeignKey,
		DateTime, DateTimeLocal,
		Numeric, Fixed,
		Boolean, Bool, BOOL,
		ROWID, RowId, PrimaryKey, AutoInc,
		Blob,
	}

	/// <summary>
	/// Index made for a field. Unique fields become the table's primary key (conflicts ignored),
	/// the other index kinds a plain CREATE INDEX.
	/// </summary>
	public enum FieldIndex
	{
		None = 0, NONE = None, Default = None,
		Primary = 1, Unique = Primary, UNIQUE = Primary,
		Index = 2, Plain = Index, Normal = Index, Regular = Index, RegularIndex = Index, NOT_UNIQUE = Index,
		IndexOnly = Index, RequiredIndex = Index, Clustered = Index,
	}

	/// <summary>
	/// Whether a field may hold null.
	/// </summary>
	public enum FieldNull
	{
		Null = 0,
		NotNull = 1,
	}

	public static class FieldTypeExtensions
	{
		/// <summary>
		/// The CLR type that holds values of the field type.
		/// </summary>
		public static Type ToCSharpType(this FieldType type)
		{
			switch (type)
			{
				case FieldType.Integer: case FieldType.Int: case FieldType.INT: case FieldType.Int32: case FieldType.INTX:
					return typeof(int);
				case FieldType.BigInteger: case FieldType.Long: case FieldType.LONG: case FieldType.Int64: case FieldType.ForeignKey:
				case FieldType.ROWID: case FieldType.RowId: case FieldType.PrimaryKey: case FieldType.AutoInc:
					return typeof(long);
				case FieldType.DateTime: case FieldType.DateTimeLocal:
					return typeof(DateTime);
				case FieldType.Numeric: case FieldType.Fixed:
					return typeof(double);
				case FieldType.Boolean: case FieldType.Bool: case FieldType.BOOL:
					return typeof(bool);
				case FieldType.Blob:
					return typeof(byte[]);
				default:
					return typeof(string);
			}
		}

		/// <summary>
		/// The SQLite column type text; size applies to text types only (0 leaves it out).
		/// </summary>
		public static string ToSqlType(this FieldType type, int size)
		{
			switch (type)
			{
				case FieldType.Integer: case FieldType.Int: case FieldType.INT: case FieldType.Int32: case FieldType.INTX:
					return "INTEGER";
				case FieldType.BigInteger: case FieldType.Long: case FieldType.LONG: case FieldType.Int64: case FieldType.ForeignKey:
					return "BIGINT";
				case FieldType.ROWID: case FieldType.RowId: case FieldType.PrimaryKey:
					return "INTEGER PRIMARY KEY";
				case FieldType.AutoInc:
					return "INTEGER PRIMARY KEY AUTOINCREMENT";
				case FieldType.DateTime: case FieldType.DateTimeLocal:
					return "DATETIME";
				case FieldType.Numeric: case FieldType.Fixed:
					return "NUMERIC";
				case FieldType.Boolean: case FieldType.Bool: case FieldType.BOOL:
					return "BOOL";
				case FieldType.Blob:
					return "BLOB";
				case FieldType.NVarChar100:
					return "NVARCHAR(100)";
				default:
					return size > 0 ? string.Format("VARCHAR({0})", size) : "TEXT";
			}
		}
	}
}
