/*
 * Database query contracts: ExecuteRows returns a DataTable, optionally with a file name and
 * column list, while the streaming interfaces send a query's results to a named destination table,
 * with or without DbQueryColumn definitions, and report their Sql or SqlWithColumns kind.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using Alvovio.Diag.Framework.PS;

namespace Alvovio.Diag.Framework.PS
{
	public enum ExecuteRowsStreamingType
	{
		Sql,
		SqlWithColumns
	}

	public interface IExecuteRows
	{
		bool IsSQLAnywhere { get; }
		DataTable ExecuteRows(string sql, string fileName=null, List<string> columns=null);
	}

	public interface IExecuteRowsStreaming
	{
		ExecuteRowsStreamingType ExecuteRowsStreamingType { get; }
		void ExecuteRowsStreaming(string destTableName, string sql);
	}

	public interface IExecuteRowsStreamingColumns
	{
		void ExecuteRowsStreaming(string destTableName, string sql, List<DbQueryColumn> columns);
	}

	public interface IDbQueryInsertStrings
	{
		void Compile(Dictionary<string, string> map);
	}
}
