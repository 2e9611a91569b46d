/*
 * Groups DbQuery objects loaded from XAML and runs them in order against a database or a streaming
 * source. Every Run method compiles the list's own InsertStrings once into a map and hands that
 * same map instance to each query as ParentInsertStrings. It then runs the query and advances the
 * optional progress controller by one operation per query. Views flattens the view entries of all
 * queries, in query order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Markup;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.PS
{
    [ContentProperty("DbQueries")]
	public class DbQueryList
	{
		private readonly List<DbQuery> _DbQueries = new List<DbQuery>();
		public List<DbQuery> DbQueries
		{
			get { return _DbQueries; }
		}

		private readonly List<IDbQueryInsertStrings> _InsertStrings = new List<IDbQueryInsertStrings>();
		public List<IDbQueryInsertStrings> InsertStrings
		{
			get { return _InsertStrings; }
		}

		/// <summary>
		/// Only the queries with a non-empty ReportKey, in list order.
		/// </summary>
		public IEnumerable<DbQuery> ReportQueries
        {
            get 
            {
                foreach (DbQuery query in DbQueries)
                    if (!String.IsNullOrEmpty(query.ReportKey))
                        yield return query;
            }
        }

		public void RunQueries(IExecuteRows source_db, Db destination_db, List<int> sqlErrorsDoNotReport = null, Alvovio.Help.ProgressController progress = null)
		{
		    var map = new Dictionary<string, string>();
			foreach (IDbQueryInsertStrings query in InsertStrings)
                query.Compile(map);

			foreach (DbQuery query in DbQueries)
			{
			    query.ParentInsertStrings = map;
                query.RunQuery(source_db, destination_db, sqlErrorsDoNotReport);

                if (progress != null)
                    progress.IncrementOperation(null);
			}
		}

		public void RunQueriesStreaming(IExecuteRowsStreaming sourceDb, List<int> sqlErrorsDoNotReport = null, Alvovio.Help.ProgressController progress = null)
		{
			var map = new Dictionary<string, string>();
			foreach (IDbQueryInsertStrings query in InsertStrings)
				query.Compile(map);

			foreach (DbQuery query in DbQueries)
			{
				query.ParentInsertStrings = map;
				query.RunQuery(sourceDb, sqlErrorsDoNotReport);

				if (progress != null)
					progress.IncrementOperation(null);
			}
		}

		/// <summary>
		/// After each query, a non-empty ViewPath is written as an ScGridView built from the
		/// query's SubViewSql on destinationDb. An exception there, or one escaping RunQuery, is
		/// written as an ExceptionView under the same path, and the loop continues. viewPath is
		/// read outside the try so the catch can use it.
		/// </summary>
		public void RunQueriesWithViews(IExecuteRows sourceDb, Db destinationDb, List<int> sqlErrorsDoNotReport = null, Alvovio.Help.ProgressController progress = null)
		{
			var map = new Dictionary<string, string>();
			foreach (IDbQueryInsertStrings query in InsertStrings)
				query.Compile(map);

			foreach (DbQuery query in DbQueries)
			{
				var viewPath = query.ViewPath;
				try
				{
					query.ParentInsertStrings = map;
					query.RunQuery(sourceDb, destinationDb, sqlErrorsDoNotReport);

					if (viewPath.IsNullOrEmpty())
                        continue;

				    var execSql = new Sql(destinationDb) { SelectStr = query.SubViewSql };
				    var gridView = new ScGridView(execSql, new ObjectName(this), viewPath);

				    gridView.Write(destinationDb);
				}
				catch (Exception e)
				{
					var excView = new ExceptionView(e, new ObjectName(this), viewPath);
					excView.Write(destinationDb);
				}

				if (progress != null)
					progress.IncrementOperation(null);
			}
		}

		/// <summary>
		/// Passing a null source makes each query run its SQL on db itself and insert the rows
		/// there.
		/// </summary>
		public void RunQueries(Db db, List<int> sqlErrorsDoNotReport = null, Alvovio.Help.ProgressController progress = null)
		{
            var map = new Dictionary<string, string>();
			foreach (IDbQueryInsertStrings query in InsertStrings)
                query.Compile(map);

			foreach (DbQuery query in DbQueries)
            {
                query.ParentInsertStrings = map;
				query.RunQuery(null, db, sqlErrorsDoNotReport);

				if (progress != null)
				    progress.IncrementOperation(null);
			}
		}

		public IEnumerable<KeyValuePair<string, string>> Views
		{
			get
			{
				foreach (var query in DbQueries)
				{
					foreach (var kvp  in query.Views)
					    yield return kvp;
				}
			}
		}

		public static DbQueryList LoadFromXamlStr(string value)
        {
            using (MemoryStream xaml = new MemoryStream())
            {
                // The writer is flushed and the stream rewound to position 0 so the reader sees
                // the whole text from the start.
                StreamWriter sw = new StreamWriter(xaml);
                sw.Write(value);
                sw.Flush();
                xaml.Position = 0;
                return (DbQueryList)SdXamlReader.Load(xaml);
            }
        }

		public static DbQueryList LoadFromXaml(string resource_path)
		{
			// The resource is looked up in the assembly that called this method, not in this one.
			using (Stream xaml = Assembly.GetCallingAssembly().GetManifestResourceStream(resource_path))
				return (DbQueryList)SdXamlReader.Load(xaml);
		}

		public static string LoadFromXamlAsString(string resourcePath)
		{
			using (Stream xaml = Assembly.GetCallingAssembly().GetManifestResourceStream(resourcePath))
				return new StreamReader(xaml).ReadToEnd();
		}
	}
}
