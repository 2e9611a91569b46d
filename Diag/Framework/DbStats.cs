using System;
using System.Data;
using System.IO;
using System.Text;

namespace Alvovio.Diag.Framework
{
    public class DbStats
    {
        public static void Create(Db db, string folder)
        {
            string filenameWithoutExtension = Path.GetFileNameWithoutExtension(db.FileName);
            string filename = Path.Combine(folder, filenameWithoutExtension) + ".csv";
            // An existing file with the same name is replaced.
            if (File.Exists(filename))
                File.Delete(filename);
            using (StreamWriter writer = new StreamWriter(filename, false, Encoding.UTF8))
            {
                CSVWriter csvWriter = new CSVWriter(writer, true) {AreAllFieldsQuoted = false};
                csvWriter.WriteRow(new[] {"Table", "Number of Rows", "Number of Columns"});

                try
                {
                    DataTable tables = null;
                    using (var s = new Sql(db))
                    {
                        tables = s.ExecuteRows("SELECT name FROM sqlite_master where type='table' ORDER by name", 0);
                    }
                    if (tables != null)
                    {
                        int columns = 0, rows = 0;
                        foreach (DataRow item in tables.Rows)
                        {
                            var tableName = item.ItemArray[0];
                            string name = Convert.ToString(tableName);
                            
                            using (var s = new Sql(db))
                            {
                                columns = s.ExecuteRows(string.Format("PRAGMA table_info('{0}')", name.Replace("'", "''")), 0).Rows.Count;
                            }

                            using (var s = new Sql(db))
                            {
                                rows = s.ExecuteScalar<int>(string.Format("Select count(*) from \"{0}\"", name.Replace("\"", "\"\"")));
                            }
                            csvWriter.WriteRow(new object[] { tableName, rows, columns });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends the listing. Rows already written stay, and one Exception
                    // row holding the full exception text follows them.
                    csvWriter.WriteRow(new[]{"Exception", ex.ToString()});
                }
            } 
        }
    }
}
