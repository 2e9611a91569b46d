/*
 * Builds database files from compiled definitions. A definition assembly is loaded, and each
 * concrete Table type gets a CREATE TABLE built from the FieldEnumAttribute marks on its enum
 * properties. Views follow once the tables exist. New runs the whole build in one transaction on a
 * freshly deleted file and can add XML seed data. It reports Error for reflection or commit
 * failures, while table and view errors only show message boxes. DataTableExtensions create and
 * fill tables from DataTable schemas, and CreateTable also turns an enum into an empty DataTable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Alvovio.Diag.Framework {
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Reflection;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// Creates Db given database definition file
  /// </summary>
  public class CreateDb {
    /// <summary>
    /// Assembly holding the table and view classes; its path is also where the Data directory
    /// search starts.
    /// </summary>
    private string _DatabaseDefinitionFile;
    private string _DatabaseFile;

    /// <summary>
    /// Set to Error by reflection or commit failures and never reset, so an instance reports Error
    /// once any such failure happened.
    /// </summary>
    Status _Status = Status.Ok;
    public enum Status {
      Ok,
      Error
    }

    Db _Db;
    public string DebugLogFile { private get; set; }

    public bool IsDataAvailable { private get; set; }

    public string OnlyNameSpace { private get; set; }

    public CreateDb(Db db) {
      _Db = db;
    }

    /// <summary>
    /// The database file defaults to the definition file's directory with the extension replaced,
    /// e.g. Defs.dll gives Defs.SdDb beside it.
    /// </summary>
    public CreateDb(string databaseDefinitionFile) {
      _DatabaseDefinitionFile = databaseDefinitionFile;
      _Db = new Db(new ObjectName(this));
      string dir = Path.GetDirectoryName(databaseDefinitionFile);
      string file = Path.GetFileNameWithoutExtension(databaseDefinitionFile) + ".SdDb";
      _DatabaseFile = Path.Combine(dir, file);
    }

    public CreateDb(string databaseDefinitionFile, string databaseFile)
      : this(databaseDefinitionFile) {
      _DatabaseFile = databaseFile;
    }

    /// <summary>
    /// Tables, views and seed data all go into one transaction; ANALYZE then refreshes query
    /// statistics. A failed commit gives Error; a failed ANALYZE is ignored.
    /// </summary>
    public Status New() {
      // OpenDb deletes any existing file first, so each New starts from an empty database.
      OpenDb();
      Sql.TransactionBegin(_Db);
      RefelectOverDb();
      if(IsDataAvailable) {
        InsertData();
      }
      // The commit runs even when RefelectOverDb has set Error, so tables created before the
      // failure are kept.
      try {
        Sql.TransactionEnd(_Db);
      } catch(DbException) { _Status = Status.Error; }
      try {
        if(_Db != null) { Sql.ExecuteNonScalar(_Db, "ANALYZE"); }
      } catch(DbException) { }
      if(_Db != null) {
        _Db.Close();
      }
      return _Status;
    }

    /// <summary>
    /// Makes the two databases shipped beside the program, in dir: the report template
    /// DalreLinTables.SdDb from the table classes of Alvovio.Diag.Tables in programFile, and the
    /// language database SdLang.SdDb, which holds LangStrTbl. Both LangStrTbl tables get the
    /// English texts of SdLang.tsv: the program's own lookups read SdLang.SdDb, those of an
    /// open report (and its Word document) read the report's copy.
    /// </summary>
    public static Status CreateShippedDatabases(string programFile, string dir) {
      // The template gets only tables of the Tables namespace, but every view, and no seed data
      // since IsDataAvailable stays false.
      var status = new CreateDb(programFile, Path.Combine(dir, "DalreLinTables.SdDb")) { OnlyNameSpace = "Alvovio.Diag.Tables" }.New();
      var lang = new CreateDb(programFile, Path.Combine(dir, "SdLang.SdDb"));
      lang.OpenDb();
      lang.TableCreate(new Tables.LangStrTbl());
      InsertTexts(lang._Db);
      lang._Db.Close();
      // The template file is reopened after New closed it, so the texts go in under their own
      // transaction.
      using(var template = new Db(Path.Combine(dir, "DalreLinTables.SdDb"), new ObjectName("CreateDb"), false)) {
        InsertTexts(template);
      }
      // The template's Error wins; otherwise the language database's status is returned.
      return status == Status.Ok ? lang._Status : status;
    }

    /// <summary>
    /// One LangStrTbl row (Iso "en") per line "id&lt;TAB&gt;text" of the embedded SdLang.tsv;
    /// lines starting with # are comments.
    /// </summary>
    static void InsertTexts(Db db) {
      // Everything after the first tab, further tabs included, becomes Text: "id<TAB>a<TAB>b"
      // gives Name id and Text "a<TAB>b". Lines with no tab or a tab in column one are skipped.
      // All rows share one transaction.
      using(var reader = new StreamReader(typeof(CreateDb).Assembly.GetManifestResourceStream("Alvovio.Diag.Framework.SdLang.tsv"), Encoding.UTF8)) {
        Sql.TransactionBegin(db);
        string line;
        while((line = reader.ReadLine()) != null) {
          int tab = line.IndexOf('\t');
          if(tab <= 0 || line.StartsWith("#")) { continue; }
          using(var sql = new Sql(db, Tables.LangStrTbl.ToString())) {
            sql.AddField(Tables.LangStrTbl.Iso, "en");
            sql.AddField(Tables.LangStrTbl.Name, line.Substring(0, tab));
            sql.AddField(Tables.LangStrTbl.Text, line.Substring(tab + 1));
            sql.Insert();
          }
        }
        Sql.TransactionEnd(db);
      }
    }

    void OpenDb() {
      if(File.Exists(_DatabaseFile)) {
        File.Delete(_DatabaseFile);
      }
      _Db.IsFileCheckedOnOpen = false;
      _Db.Open(_DatabaseFile, false, true);
    }

    void RefelectOverDb() {
      try {
        // A null assembly skips all creation without setting Error. Any exception, such as a table
        // class lacking a parameterless constructor for Activator.CreateInstance, stops the
        // remaining types and sets Error.
        Assembly assembly = VerifiedAssembly.LoadFrom(_DatabaseDefinitionFile);
        if(assembly != null) {
          Type[] types;
          try {
            types = assembly.GetTypes();
          } catch(ReflectionTypeLoadException ex) {
            // Types whose base cannot load here (UI on Mono) are left out; the tables still load.
            types = ex.Types.Where(t => t != null).ToArray();
          }
          // Only concrete tables and views are created; a type whose base cannot load here is skipped.
          types = types.Where(t => { try { return !t.IsAbstract && (typeof(Table).IsAssignableFrom(t) || typeof(IDbView).IsAssignableFrom(t)); } catch(TypeLoadException) { return false; } }).ToArray();
          foreach(Type type in types) {
            // The namespace match is exact, so types in child namespaces are left out; the views
            // below are created whatever their namespace.
            bool isMappedNameSpace = string.IsNullOrEmpty(OnlyNameSpace) || OnlyNameSpace.Equals(type.Namespace);

            if(typeof(Table).IsAssignableFrom(type)) {
              if(isMappedNameSpace) {
                TableCreate(Activator.CreateInstance(type) as Table);
              }
            }
          }
          // Views need to be created AFTER all tables have been created as they (might) refer
          // to other tables!
          foreach(Type type in types) {
            if(typeof(IDbView).IsAssignableFrom(type)) {
              CreateView(Activator.CreateInstance(type) as IDbView);
            }
          }
        }
      } catch(Exception) {
        _Status = Status.Error;
      }
    }

    /// <summary>
    /// Creates a table if it doesn't exist
    /// </summary>
    public void TableCreate(Table table) {
      // When IsValidTable reports the name, nothing is created or altered.
      if(!_Db.IsValidTable(table.ToString())) {
        List<string> _IndexList;
        // Index statements are collected while the CREATE TABLE text is built and run only after
        // the table exists.
        string createTableSql = CreateTable.Sql(table, out _IndexList);
        // Failures are shown in a message box and do not set _Status, so New can still return Ok.
        try {
          Sql.ExecuteNonScalar(_Db, createTableSql);
          CreateIndexes(_IndexList);
        } catch(DbException ex) {
          SdMessageBox.Show(string.Format("CreateTable {0}, SQL: {1},  Error: DbException: {2}", GetTableName(table.ToString()), createTableSql, ex.ToString()));
        } catch(InvalidOperationException ex) {
          SdMessageBox.Show(string.Format("CreateTable {0} Error: InvalidOperationException: {1}", GetTableName(table.ToString()), ex.ToString()));
        } catch(StackOverflowException ex) {
          SdMessageBox.Show(string.Format("CreateTable {0} Error: StackOverflowException: {1}", GetTableName(table.ToString()), ex.ToString()));
        }
      }
    }

    /// <summary>
    /// A failing index statement throws into TableCreate's handlers, and later indexes in the list
    /// are not created.
    /// </summary>
    void CreateIndexes(List<string> _IndexList) {
      if(_IndexList != null) {
        foreach(string index in _IndexList) {
          Sql.ExecuteNonScalar(_Db, index);
        }
      }
    }

    /// <summary>
    /// ViewSql is executed as given; a failure only shows a message.
    /// </summary>
    void CreateView(IDbView plugin) {
      try {
        Sql.ExecuteNonScalar(_Db, plugin.ViewSql);
      } catch(DbException ex) {
        SdMessageBox.Show(string.Format("CreateView {0} Error: DbException: {1}", plugin.ToString(), ex.ToString()));
      } catch(InvalidOperationException ex) {
        SdMessageBox.Show(string.Format("CreateView {0} Error: InvalidOperationException:{1} ", plugin.ToString(), ex.ToString()));
      } catch(StackOverflowException ex) {
        SdMessageBox.Show(string.Format("CreateView {0} Error: StackOverflowException: {1}", plugin.ToString(), ex.ToString()));
      }
    }

    /// <summary>
    /// Inserts the XML data files of the nearest Data directory into the new database
    /// </summary>
    void InsertData() {
      // The search starts at the definition file path itself and climbs parent directories until
      // GetDirectoryName returns null. For root/app/bin/Defs.dll it tries Defs.dll/Data, bin/Data,
      // app/Data, then root/Data, and uses only the first that exists.
      string databaseDefinitionDir = _DatabaseDefinitionFile;
      while(databaseDefinitionDir != null) {
        string dataDir = Path.Combine(databaseDefinitionDir, "Data");
        if(Directory.Exists(dataDir)) {
          InsertData(dataDir);
          break;
        }
        databaseDefinitionDir = Path.GetDirectoryName(databaseDefinitionDir);
      }
    }

    void InsertData(string dataDir) {
      // Only *.xml files directly in the directory are read, each handed to XmlToSql inside New's
      // transaction.
      foreach(string dataFile in Directory.GetFiles(dataDir, "*.xml")) {
        XmlToSql.InsertXml(_Db, dataFile);
      }
    }

    /// <summary>Shows an error message</summary>
    void DisplayError(string errMessage) {
      SdMessageBox.Show("Error: " + errMessage);
    }

    /// <summary>
    /// Keeps the part after the last dot, e.g. Tables.LangStrTbl gives LangStrTbl; a name without
    /// dots is returned whole.
    /// </summary>
    internal static string GetTableName(string tableName) {
      string[] str = tableName.Split('.');
      return str[str.Length - 1];
    }
  } //end of Class CreateDb



  public static class DataTableExtensions {
    /// <summary>
    /// Creation happens only when IsValidTable does not report the table; its indexes follow it.
    /// </summary>
    public static void Create(this DataTable dt, Db db) {
      if(!db.IsValidTable(dt.TableName)) {
        CreateTable(dt, db);
        CreateIndexes(dt, db);
      }
    }

    static void CreateTable(DataTable dt, Db db) {
      string sql = string.Format("Create Table {0} ({1})", dt.TableName, GetColumns(dt));
      try {
        db.ExecuteNonScalar(sql, false);
      } catch(Exception ex) {
        // Failures are rethrown as DbException carrying the SQL text and the original exception.
        throw new DbException("Error creating table with SQL:\n" + sql, ex);
      }
    }

    /// <summary>
    /// A column is indexed only if its ExtendedProperties hold the key Indexed set to true; that
    /// value must be a bool or the cast throws.
    /// </summary>
    static void CreateIndexes(DataTable dt, Db db) {
      foreach(DataColumn dc in dt.Columns) {
        if(dc.ExtendedProperties.Count == 0) { continue; }
        if(dc.ExtendedProperties.ContainsKey("Indexed") == false) { continue; }
        if((bool)dc.ExtendedProperties["Indexed"] == false) { continue; }
        string sql = string.Format("CREATE INDEX {0}_{1}_IDX ON {0}({1})", dt.TableName, dc.ColumnName);
        try {
          db.ExecuteNonScalar(sql, false);
        } catch(Exception ex) {
          throw new DbException("Error creating index with SQL:\n" + sql, ex);
        }
      }
    }

    /// <summary>
    /// Inserts a DataTable into a database
    /// </summary>
    public static void Insert(this DataTable dt, Db db) {
      // Each row is a separate INSERT with no transaction. A row failing with DbException is
      // reported through DbPing and skipped while the rest continue; other exceptions propagate.
      dt.Create(db);
      foreach(DataRow dr in dt.Rows) {
        string sql = string.Format("Insert into {0} ({1}) values({2})", dt.TableName, Columns(dt), Values(dr));
        try {
          db.ExecuteNonScalar(sql, false);
        } catch(DbException ex) {
          new DbPing("DbException", "Insert error for DataTable row").Send(
            new DbPingParameter("Message", ex.Message));
        }
      }
    }

    /// <summary>
    /// Creates Columns for create table sql
    /// </summary>
    /// <param name="dt">DataTable whose columns are to be created</param>
    /// <returns>String of Columns Names</returns>
    static string GetColumns(DataTable dt) {
      var columns = new System.Text.StringBuilder();
      foreach(DataColumn dc in dt.Columns) {
        // Column names are quoted with single quotes here, but with double quotes in Columns.
        columns.AppendDelimited(string.Format("'{0}' {1}", dc.ColumnName, GetType(dc)), ",");
      }
      return columns.ToString();
    }

    /// <summary>
    /// Return DataTable column type
    /// </summary>
    static string GetType(DataColumn column) {
      // string and any unlisted type map to VARCHAR(2); decimal maps to REAL.
      if(column.DataType == typeof(string)) {
        return "VARCHAR(2)";
      }
      if(column.DataType == typeof(bool)) { return "BOOL"; }
      if(column.DataType == typeof(DateTime)) { return "DATETIME DEFAULT '1000-01-01 00:00:00'"; }
      if(column.DataType == typeof(int)) { return "INT"; }
      if(column.DataType == typeof(long)) { return "BIGINT"; }
      if(column.DataType == typeof(double)) { return "DOUBLE"; }
      if(column.DataType == typeof(float)) { return "FLOAT"; }
      if(column.DataType == typeof(decimal)) { return "REAL"; }
      return "VARCHAR(2)";
    }

    /// <summary>
    /// Makes columns to be used in insert statement 
    /// </summary>
    /// <param name="dt">DataTable whose columns are to be makes</param>
    /// <returns>String of DataTable Columns</returns>
    public static string Columns(DataTable dt) {
      var columns = new System.Text.StringBuilder();
      foreach(DataColumn dc in dt.Columns) {
        columns.AppendDelimited(string.Format("\"{0}\"", dc.ColumnName), ",");
      }
      return columns.ToString();
    }

    /// <summary>
    /// Makes Values to be used in insert statement 
    /// </summary>
    static string Values(DataRow dr) {
      var values = new System.Text.StringBuilder();
      foreach(object obj in dr.ItemArray) {
        // Every value, numbers included, is written as a quoted string after EscapeValues.
        values.AppendDelimited(string.Format("'{0}'", SqlBase.EscapeValues(ToSqliteString(obj))), ",");
      }
      return values.ToString();
    }

    /// <summary>
    /// Converts Obj type to string for sqlite
    /// </summary>
    public static string ToSqliteString(object obj) {
      // DateTime uses a fixed 24-hour year-month-day pattern regardless of culture. DBNull reaches
      // obj.ToString and becomes an empty string, like null.
      if(obj == null) { return string.Empty; }

      Type type = obj.GetType();
      if(type == typeof(string)) { return string.Format("{0}", (string)obj); }
      if(type == typeof(DateTime)) { return string.Format("{0}", ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss")); }
      return obj.ToString();
    }
  }      //End of Class DataTableExtensions

  public class CreateTable {
    /// <summary>
    /// Builds an empty table with one column per enum name, typed from that member's
    /// FieldEnumAttribute, or string when it has none.
    /// </summary>
    public static DataTable FromEnum<T>(string table_name) where T : struct {
      if(!typeof(T).IsEnum) {
        throw new InvalidOperationException("Must specify an enumeration type for FromEnum");
      }
      var dt = new DataTable(table_name);
      foreach(T value in Enum.GetValues(typeof(T))) {
        string col = value.ToString();
        Type ctype = GetColumnType(typeof(T), col);
        dt.Columns.Add(new DataColumn(col, ctype));
      }
      return dt;
    }
    static Type GetColumnType(Type enum_type, string enum_value_name) {
      var enum_attr = GetColumnAttribute(enum_type, enum_value_name);
      if(enum_attr == null) { return typeof(string); }
      return enum_attr.Type.ToCSharpType();
    }
    /// <summary>
    /// Returns the first FieldEnumAttribute of the first member with that name, or null.
    /// </summary>
    static FieldEnumAttribute GetColumnAttribute(Type enum_type, string enum_value_name) {
      var enum_member_info = enum_type.GetMember(enum_value_name);
      if(enum_member_info != null) {
        foreach(var member_info in enum_member_info) {
          var list = member_info.GetCustomAttributes(typeof(FieldEnumAttribute), false);
          if(list == null) { break; }
          foreach(object m in list) {
            return m as FieldEnumAttribute;
          }
          break;
        }
      }
      return null;
    }
    internal List<string> IndexList { get; private set; }

    /// <summary>
    /// indexList is the same List object that Sql() fills afterwards, so it is complete when this
    /// returns.
    /// </summary>
    public static string Sql(Table table, out List<string> indexList) {
      var table_sql = new CreateTable(table);
      indexList = table_sql.IndexList;
      return table_sql.Sql();
    }

    System.Text.StringBuilder _Fields = new System.Text.StringBuilder();
    Table _Table;
    internal CreateTable(Table table) {
      _Table = table;
      IndexList = new List<string>();
    }

    string Sql() {
      // Only enum-typed public properties contribute columns. Each enum member marked with
      // FieldEnumAttribute becomes one column, and a member named rowid, in any case, is skipped.
      var members = _Table.GetType().GetProperties();
      foreach(PropertyInfo pi in members) {
        if(pi.PropertyType.IsEnum == false) { continue; }
        CreateField(pi);
      }
      string tableName = CreateDb.GetTableName(_Table.ToString());
      return string.Format("Create table {0} ({1})", tableName, _Fields.ToString());
    }

    void CreateField(PropertyInfo pi) {
      var members = pi.PropertyType.GetFields(BindingFlags.Public | BindingFlags.Static);
      FieldInfo fieldInfoTmp = members[0];
      foreach(var fieldInfo in members) {
        // An exception while reading one member's attributes skips just that member.
        try {
          foreach(FieldEnumAttribute field in fieldInfo.GetCustomAttributes(typeof(FieldEnumAttribute), false) as FieldEnumAttribute[]) {
            if(fieldInfo.Name.Equals("rowid", StringComparison.OrdinalIgnoreCase)) {
              continue;
            }
            AddField(fieldInfo.Name, field);
          }
        } catch(Exception) { continue; }
      }
    }

    void AddField(string fieldName, FieldEnumAttribute field) {
      if(_Fields.Length > 0) {
        _Fields.Append(",");
      }
      _Fields.AppendFormat("{0} {1}", fieldName, field.GetFieldTypeStr());
      // Any FieldNull other than Null adds NOT NULL.
      if(field.FieldNull != FieldNull.Null) {
        _Fields.Append(" NOT NULL");
      }
      // A primary key field gets ON CONFLICT IGNORE and no separate index. A FieldIndex.Index
      // field gets a CREATE INDEX run after the table, e.g. Foo_Name_IDX for field Name of table
      // Foo.
      if(field.Index == FieldIndex.Primary) {
        _Fields.Append(" Primary Key ON CONFLICT IGNORE");
      } else {
        if(field.Index == FieldIndex.Index) {
          IndexList.Add(string.Format("CREATE INDEX {0}_{1}_IDX ON {0}({1})", CreateDb.GetTableName(_Table.ToString()), fieldName));
        }
      }
    }
  }
}
