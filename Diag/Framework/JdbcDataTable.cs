/*
 * Turns the column descriptions and string-valued rows received from the Java client into a
 * DataTable. Each column's DataType selects a CLR type through _Map, falling back to string. Each
 * row's strings are converted to those column types. Values that cannot be converted are reported
 * and stored as DBNull instead of failing the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
  public class JdbcDataTableColumn
  {
    public string Name;

    public DataType Type;

    public string TypeUnknown;

    public enum DataType
    {
      #region java.sql.Types
      // java.sql.Types

          Unknown,
          Binary,
          Byte,
          DateTime,
          Decimal,
          Double,
          Float,
          Int16,
          Int32,
          Int64,
          Single,
          String
      #endregion java.sql.Types
    }

    internal DataColumn Create()
      {
          return new DataColumn(Name, GetColumnType());
      }

      private Type GetColumnType()
      {
          Type type;
          // Values missing from the map, such as an integer cast outside the enum, fall back to
          // string.
          if (!_Map.TryGetValue(Type, out type))
          {
              return typeof (string);
          }

          return type;
      }

      /// <summary>
      /// Float and Single both map to float.
      /// </summary>
      private static readonly Dictionary<DataType, Type> _Map =
        new Dictionary<DataType, Type>
          {
              {DataType.Unknown, typeof (string)},

              {DataType.Binary, typeof (byte[])},
              {DataType.Byte, typeof (Byte)},
              {DataType.DateTime, typeof (DateTime)},
              {DataType.Decimal, typeof (Decimal)},
              {DataType.Double, typeof (Double)},
              {DataType.Float, typeof (float)},

              {DataType.Int16, typeof (Int16)},
              {DataType.Int32, typeof (Int32)},
              {DataType.Int64, typeof (Int64)},
              {DataType.Single, typeof (float)},
              {DataType.String, typeof (string)}
          };
  }
}

namespace Alvovio.Diag.Framework.Ipc
{
  public class JdbcDataRow
  {
      public List<string> Columns;

      /// <summary>
      /// Columns must hold at least as many strings as the table has columns, otherwise the index
      /// throws outside ConvertColumn's try; extra strings are ignored.
      /// </summary>
      internal DataRow Create(DataColumnCollection columns, DataRow dataRow)
      {
          for (int i = 0; i < columns.Count; i++)
          {
              dataRow[i] = ConvertColumn(Columns[i], columns[i].DataType);
          }

          return dataRow;
      }

      internal static object ConvertColumn(string value, Type dataType)
      {
          try
          {
              // String columns are checked first, so an empty or null value stays as it is rather
              // than becoming DBNull.
              if (dataType == typeof (string))
              {
                  return value;
              }

              // Any empty or null value for a non-string column becomes DBNull.
              if (value.IsNullOrEmpty())
              {
                  return DBNull.Value;
              }

              if (dataType == typeof (DateTime))
              {
                  value = FixDateTime(value);
              }

              // Convert.ChangeType parses using the current culture, so decimal separators and
              // date formats follow it.
              return Convert.ChangeType(value, dataType);
          }
          catch (Exception ex)
          {
              // A conversion failure is reported and stored as DBNull, so one bad cell does not
              // abort the table.
              ex.ReportToAlvovio();
              return DBNull.Value;
          }
      }

      /// <summary>
      /// Cuts at the first '.', dropping fractional seconds: "10:15:30.250" becomes "10:15:30".
      /// </summary>
      private static string FixDateTime(string value)
      {
          if (value != null && value.Contains("."))
          {
              return value.Substring(0, value.IndexOf(".", StringComparison.OrdinalIgnoreCase));
          }

          return value;
      }
  }

  public class JdbcDataTable
  {
      public List<JdbcDataTableColumn> Columns;
      public List<JdbcDataRow> Rows;

      internal DataTable CreateDataTable()
      {
          var dataTable = new DataTable("fromJava");
          // Columns and Rows must both be non-null, since foreach over null throws; a duplicate
          // column name makes Columns.Add throw.
          foreach (var column in Columns)
          {
              dataTable.Columns.Add(column.Create());
          }

          foreach (var row in Rows)
          {
              dataTable.Rows.Add(row.Create(dataTable.Columns, dataTable.NewRow()));
          }

          return dataTable;
      }
  }
}
