using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.Ipc
{
  /// <summary>
  /// Base for IPC commands: every request goes to the server passed at construction, with a timeout
  /// in milliseconds (default 30000, i.e. 30 s).
  /// </summary>
  public abstract class IpcCmd
  {
      private ObjectName _CreatedBy;
      private readonly IIpcServer _IpcServer;

      internal IpcCmd(IIpcServer ipcServer)
      {
          _IpcServer = ipcServer;
          _CreatedBy = ObjectName.ParentMethod;
      }

      internal IpcPacket Run(object data, string dataType, int timeoutMs = 30000)
      {
          return _IpcServer.Run(data, dataType, timeoutMs);
      }

      /// <summary>
      /// Streaming variant: the server hands the column list to process_columns and each received
      /// row to process_row, rather than returning one packet.
      /// </summary>
      internal void RunStreaming<TCol, TRow>(
          object data,
          string dataType,
          Action<List<TCol>> process_columns,
          Action<TRow> process_row,
          int timeoutMs = 30000)
      {
          _IpcServer.RunStreaming<TCol, TRow>(data, dataType, process_columns, process_row, timeoutMs);
      }
  }

  public sealed class JbcCmd : IpcCmdJava
  {
      readonly JdbcSettingsDotNet _JdbcSettingsDotNet;
      public JbcCmd(JdbcSettingsDotNet jdbcSettingsDotNet)
          : base(jdbcSettingsDotNet)
    {
        _JdbcSettingsDotNet = jdbcSettingsDotNet;
    }
    /// <summary>
    /// Both query methods write Operation and Sql into the shared JdbcSettings before serialising
    /// it, so the settings object keeps the last SQL run.
    /// </summary>
    public DataTable  ExecuteRows(string sql, int timeoutMs = 30000)
    {
        _JdbcSettingsDotNet.JdbcSettings.Operation = JdbcSettings.OperationType.Query;
        _JdbcSettingsDotNet.JdbcSettings.Sql = sql;

        // The whole settings object, connection details included, becomes the JSON request body;
        // "JbcCmd" is the request type the server dispatches on.
        var jsons = Newtonsoft.Json.JsonConvert.SerializeObject(_JdbcSettingsDotNet.JdbcSettings);

        var jdt = new JdbcDataTable {Rows = new List<JdbcDataRow>()};

        try
        {
            var count = 0;
            RunStreaming<JdbcDataTableColumn, JdbcDataRow>(
                jsons,
                "JbcCmd",
                columns =>
                    {
                        jdt.Columns = columns;
                    },
                (row) =>
                    {
                        jdt.Rows.Add(row);
                        ++count;
                    }, timeoutMs);
        }
        catch (TimeoutException tex)
        {
            var tex2 = new TimeoutException(".Net timed out", tex);
            DebugLog.Current.Write(new ObjectName().ToString(), DebugLog.EntryType.Warning, tex2.ToString());
            throw new JavaException(new IpcClientJavaException {Message = tex2.Message, Exception = tex2.ToString()});
        }

        // Conversion to typed values happens only after streaming ends, so the full result is held
        // twice: as strings, then as the DataTable.
        return jdt.CreateDataTable();
    }
  /// <summary>
  /// Executes the SQL and invokes the process_row Action for every element in the java sql.ResultSet
            /// 
            /// WARNING WARNING WARNING! Seriously, use this only with great care.
            /// </summary>
            /// <param name="tableName">This name will be used for the dataTable that will be created on the fly</param>
            /// <param name="sql">The sql string to execute</param>
            /// <param name="prepare_table">An Action that will be invoked with the newly created schema-populated Datatable - add datarows. This step is mandatory</param>
            /// <param name="process_row">This Action will be invoked with every row in the actual result set. You just have to add to the datatable and return.</param>
            /// <param name="timeoutMs"></param>
            public void ExecuteRowsStreaming(
        string tableName,
        string sql, 
        Action<DataTable> prepare_table,
        Action<List<object>> process_row,
        int timeoutMs = 30000)
    {
        // Unlike ExecuteRows, rows are not buffered and timeouts are not translated into
        // JavaException.
        _JdbcSettingsDotNet.JdbcSettings.Operation = JdbcSettings.OperationType.Query;
        _JdbcSettingsDotNet.JdbcSettings.Sql = sql;

        var jsons = Newtonsoft.Json.JsonConvert.SerializeObject(_JdbcSettingsDotNet.JdbcSettings);

        RunStreaming<JdbcDataTableColumn, JdbcDataRow>(
            jsons,
            "JbcCmd",
            columns =>
            {
                // The schema comes from an empty JdbcDataTable, so prepare_table receives typed
                // columns and no rows, renamed from "fromJava" to tableName.
                var dataTableFromJava = new JdbcDataTable {Columns = columns, Rows = new List<JdbcDataRow>()}.CreateDataTable();

                if (dataTableFromJava != null)
                {
                    dataTableFromJava.TableName = tableName;
                    prepare_table(dataTableFromJava);
                }
            },
            (row) =>
            {
                // Values stay the raw strings received and are not converted to the column types;
                // process_row must convert them before adding them to the table.
                var o_array = new List<object>();
                foreach (var inrowstr in row.Columns)
                {
                    o_array.Add(inrowstr);
                }
                process_row(o_array);
            }, timeoutMs);
    }

    /// <summary>
    /// Returns the first column of the first row, or null when there are no rows. The typed value
    /// is turned back into a string and converted again. A DBNull cell therefore yields
    /// DBNull.Value, or "" for a string column.
    /// </summary>
    public object ExecuteScalar(string sql, int timeoutMs = 30000)
    {
        var dt = ExecuteRows(sql, timeoutMs);
        return (dt == null || dt.Rows.Count == 0 || dt.Rows[0].ItemArray.Length == 0)
                   ? null
                   : JdbcDataRow.ConvertColumn(dt.Rows[0].ItemArray[0].ToString(), dt.Columns[0].DataType);
    }
  }
}
