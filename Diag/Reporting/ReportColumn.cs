/*
 * Describes report tables and their columns with attributes, and builds each table's column list
 * by reflection. GetTable(Type) reads the single ReportTable attribute of a class and stores the
 * class on it. It then adds the class-level ReportColumn attributes, then each property's
 * ReportColumn attributes, going one level into properties marked ReportAddColumns. Finally it
 * records the properties marked ReportParseForKeyValue. The filled table is cached in two static
 * collections, one keyed by type and one searched by name, so later calls return the same
 * instance. The database and option enums are bit flags tested by masking.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// Attributes associated with the ReportTable attribute below, indicates the colum we want to add in sotred procs
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    public class ReportColumn : Attribute, ReportingDatabaseExtension.IReportingDatabase
    {
        /// <summary>
        /// column to be added
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// DotNet is the zero value, so a column gets it when Type is not set.
        /// </summary>
        public enum DataType
        {
            DotNet,
            Date,
            DateTime,
            Int,
            String,
            Text
        }
        public enum KeyType
        {
            None,
            Primary,
            Key,
            UniqueKey
        }

        /// <summary>
        /// NotNull is the zero value, so a column whose Default is not set gets NotNull.
        /// </summary>
        public enum DefaultType
        {
            NotNull,
            Null,
            CurrentTimeStamp
        }

        /// <summary>
        /// Database starts as All, so a column counts for every database unless it is narrowed. Key
        /// and Lookup start at None, and Options starts with no flags.
        /// </summary>
        public ReportColumn(string columnName)
        {
            ColumnName = columnName;
            Database = ReportTable.DatabaseType.All;
            Attributes = new List<Attribute>();
        }
        public string NormalizeColumnName { get; set; }
        public DataType Type { get; set; }
        public int Size { get; set; }   //used for text only

        public bool IsAutoIncrement { get; set; } //used for ints only
        public KeyType Key { get; set; }
        public ReportTable.DatabaseType Database { get; set; }
        public string Keys { get; set; }
        public DefaultType Default { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// GetTable sets this to the accessor chain that reads this column's value from an object
        /// of the table's type. GetTable does not set it for class-level columns.
        /// </summary>
        public RcPropertyInfo RcPropertyInfo { get; set; }
        public enum LookupType
        {
            None,
            ShortName,
            ShortToLongName,
            ShortToFamily,
            ShortToProductEntityId,
            Lang
        }
        public LookupType Lookup { get; set; }
        /// <summary>
        /// AddAttributesToColumn fills this with the ReportParseForKeyValue attributes found on the
        /// column's property.
        /// </summary>
        public List<Attribute> Attributes { get; set; }

        [Flags]
        public enum OptionType
        {
            Limit = 1  //limit the text size of the col (on my sql only)
        }
        public OptionType Options { get; set; }
    }

   

    public static class ReportingDatabaseExtension
    {
        public interface IReportingDatabase
        {
            ReportTable.DatabaseType Database { get; }
        }

        /// <summary>
        /// True only when every bit of forDatabase is set in the item's Database. A column with All
        /// (-1) matches MsSql, since -1 &amp; 2 = 2, while one with MySql (1) does not, since 1
        /// &amp; 2 = 0.
        /// </summary>
        public static bool IsForDatabase(this IReportingDatabase databaseType, ReportTable.DatabaseType forDatabase)
        {
            return (databaseType.Database & forDatabase) == forDatabase;
        }
    }

    /// <summary>
    /// Informs what table we want to use during db generation
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ReportTable : Attribute, ReportingDatabaseExtension.IReportingDatabase
    {
        /// <summary>
        /// All is -1, so every bit is set, which makes it match any single database in
        /// IsForDatabase.
        /// </summary>
        [Flags]
        public enum DatabaseType
        {
            All = -1,
            MySql = 1,
            MsSql = 2
        }

        [Flags]
        public enum OptionsType
        {
            All = -1,
            PingFkColumns = 0x1,
            PingColumns = 0x2,
            LunaStatus = 0x4,
            InheritProperties = 0x8
        }

        public List<ReportColumn> Columns { get; private set; }
        public System.Data.DataTable DataTable { get; set; }
        
        /// <summary>
        /// Cache of tables already built, keyed by the class they describe. The list holds the same
        /// tables for lookup by name.
        /// </summary>
        private static readonly Dictionary<Type,ReportTable> _ReportTables = new Dictionary<Type,ReportTable>();
        private static readonly List<ReportTable> _ReportTablesList = new List<ReportTable>();

        public string ColumnNames
        {
            get
            {
                var sb = new StringBuilder();
                foreach (ReportColumn rc in Columns)
                {
                    sb.AppendDelimited(rc.ColumnName, ",");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Same as ColumnNames, but keeps only columns whose Database includes MsSql. With columns
        /// a (All) and b (MySql), this gives just a.
        /// </summary>
        public string ColumnNamesForLuna
        {
            get
            {
                var sb = new StringBuilder();
                foreach (ReportColumn rc in Columns)
                {
                    if (rc.IsForDatabase(DatabaseType.MsSql))
                    {
                        sb.AppendDelimited(rc.ColumnName, ",");
                    }
                }
                return sb.ToString();
            }
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public string Comment { get; set; }
        public bool IsForLuna { get; set; }
        public DatabaseType Database { get; set; }
        public OptionsType Options { get; set; }
        public List<ReportParseForKeyValue> ReportParseForKeyValues { get; private set; }

        
        public ReportTable(string name)
        {
            Name = name;
            Columns = new List<ReportColumn>();
            Database = DatabaseType.All;
            // Only InheritProperties is on by default, so base-class properties and class-level
            // ReportColumn attributes count unless the attribute sets Options otherwise.
            Options = OptionsType.InheritProperties;
            ReportParseForKeyValues = new List<ReportParseForKeyValue>();
        }

        /// <summary>
        /// Returns a column of a given name
        /// 
        /// usage example:
        ///   reportTable.GetColumn("ping_id_fk");
        /// </summary>
        public ReportColumn GetColumn (string name)
		{
            ReportColumn rc = Columns.Find(p => p.ColumnName == name);
            // An unknown name falls back to the two foreign-key columns only when PingFkColumns is
            // set. The returned column is new on each call and is not added to Columns.
            if (rc == null)
            {
                if (IsOption(OptionsType.PingFkColumns))
                {
                    switch (name)
                    {
                        case "ping_id_fk":
                        case "session_id_fk":
                            return new ReportColumn (name) {Type = ReportColumn.DataType.Int};
                    }
                }
                throw new ArgumentException (string.Format("Table {0} does not have the column {1}.", Name, name));
            }
		    return rc;
		}

        public bool IsOption(OptionsType option)
        {
            // This is a bit test, so IsOption(All) is true only when every option bit is set.
            return (Options & option) == option;
        }

        public static ReportTable GetTable(string tableName)
        {
            // Finds only tables already built by GetTable(Type), and gives null when none has that
            // name.
            return _ReportTablesList.Find(p => p.Name == tableName);
        }
		public static ReportTable GetTable(object obj)
		{
			return GetTable(obj.GetType());
		}
        public static ReportTable GetTable(Type type)
        {
            ReportTable rt;
            if (_ReportTables.TryGetValue(type, out rt))
            {
                return rt;
            }

            // Searching inherited attributes still finds none from a base class, because
            // ReportTable is declared with Inherited = false. A subclass therefore needs its own
            // attribute, and zero matches throw.
            object[] attributes = type.GetCustomAttributes(typeof(ReportTable), true);
            if (attributes.Length != 1)
            {
                throw new ArgumentException(string.Format("{0} does not have a Table attribute", type));
            }
            rt = attributes[0] as ReportTable;
            if (rt == null)
            {
                throw new ArgumentException(string.Format("Unable to cast type {0} to ReportTable", type));
            }
            // Order matters here. Type must be set before the helpers reflect over it, and
            // class-level columns are added before property columns.
            rt.Type = type;
            AddColumnsFromReportTable(rt);
            AddColumnsFromProperties(rt);
            AddReportPropertyInfo(rt, rt.ReportParseForKeyValues);

            // Caching keeps this filled instance as the one returned for the type. Reading the
            // attribute again would give an instance with no columns.
            _ReportTables.Add(type, rt);
            _ReportTablesList.Add(rt);
            return rt;
        }

        static void AddColumnsFromReportTable(ReportTable reportTable)
        {
            object[] attributes = reportTable.Type.GetCustomAttributes(typeof(ReportColumn), reportTable.IsOption(OptionsType.InheritProperties));
            if (attributes.Length == 0)
            {
                return;
            }
            foreach (object attribute in attributes)
            {
                var column = attribute as ReportColumn;
                if (column != null)
                {
                    reportTable.Columns.Add(column);
                }
            }
        }
        static void AddColumnsFromProperties(ReportTable reportTable)
        {
            bool useInheritedProperties = reportTable.IsOption(OptionsType.InheritProperties);
            PropertyInfo[] pis1 = reportTable.Type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (PropertyInfo pi in pis1)
            {
                // With InheritProperties off, only properties the class declares itself are used.
                if (useInheritedProperties || pi.DeclaringType == reportTable.Type)
                {
                    AddReportColumn(reportTable, pi);
                    AddReportColumns(reportTable, pi);
                }
            }
        }
        static void AddReportColumn(ReportTable reportTable, PropertyInfo pi, RcPropertyInfo rcPropertyInfo = null)
        {
            object[] attributes = pi.GetCustomAttributes(typeof(ReportColumn), true); 
			if (attributes.Length == 0)
			{
				return;
			}
            
            foreach (object attribute in attributes)
            {
                var column = attribute as ReportColumn;
                if (column != null)
                {
                    // A top-level property gets its own accessor. A nested one gets the outer
                    // property's wrapper with this property as its Child, so reading the column
                    // goes through the outer property and then the inner one.
                    if (rcPropertyInfo == null)
                    {
                        column.RcPropertyInfo = new RcPropertyInfo(pi);
                    }
                    else
                    {
                        column.RcPropertyInfo = rcPropertyInfo;
                        column.RcPropertyInfo.Child = new RcPropertyInfo(pi);
                    }
                    AddAttributesToColumn(column, pi);
                    reportTable.Columns.Add(column);
                }
            }
        }

        static void AddAttributesToColumn(ReportColumn column, PropertyInfo pi)
        {
            // Only ReportParseForKeyValue attributes are copied onto the column.
            var allowedTypes = new List<Type> {typeof(ReportParseForKeyValue)};
            foreach (Type typename in allowedTypes)
            {
                var attributes = pi.GetCustomAttributes(typename, true);
                foreach (Attribute attribute in attributes)
                {
                    column.Attributes.Add(attribute);
                }
            }
        }

        static void AddReportColumns(ReportTable reportTable, PropertyInfo pi)
        {
            var attributes = pi.GetCustomAttributes(typeof(ReportAddColumns), true);
            if (attributes.Length == 0)
            {
                return;
            }

            // Goes one level down only. Properties of the nested type are added as columns, but
            // their own ReportAddColumns marks are not followed.
            PropertyInfo[] pies = pi.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (PropertyInfo pie in pies)
            {
                // A new wrapper per inner property is needed because AddReportColumn sets its
                // Child. One shared wrapper would make every nested column read the last inner
                // column's property.
                var propertyInfo = new RcPropertyInfo(pi);
                AddReportColumn(reportTable, pie, propertyInfo);
            }
        }

        private static void AddReportPropertyInfo<T>(ReportTable reportTable, List<T> list) where T: IReportPropertyInfo
        {
            // Scans the table's type, including inherited properties whatever InheritProperties
            // says, but not nested types. For each property it records the first matching
            // attribute together with the property it came from.
            PropertyInfo[] pis1 = reportTable.Type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (PropertyInfo pi in pis1)
            {
                var objs = pi.GetCustomAttributes(typeof (T), true);
                if (objs.Length != 0)
                {
                    var obj = (T) objs[0];
                    if (obj != null)
                    {
                        obj.PropertyInfo = pi;
                        list.Add(obj);
                    }
                }
            }
        }
    }
}
