/*
 * Abstract base for grid data sources that supply columns and rows. The XmlInclude attributes let
 * XmlSerializer write and read the four listed subclasses through a member typed as DataSource.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework.PsDoc
{
    [Serializable]
    [XmlInclude(typeof(SqlDataSource))]
    [XmlInclude(typeof(SqlDataSourceWithSectionLinks))]
    [XmlInclude(typeof(TableDataSource))]
    [XmlInclude(typeof(FixedDataSource))]
    public abstract class DataSource
    {
        /// <summary>
        /// The internal constructor keeps subclasses inside this assembly.
        /// </summary>
        internal DataSource() { }
        public abstract IEnumerable<DataSourceColumn> Columns { get; }
        public abstract IEnumerable<IEnumerable<Object>> Rows { get; }
        public virtual IEnumerable<Element> GetChildElements()
        {
            foreach (DataSourceColumn column in this.Columns)
            {
                yield return column;
            }
        }
        internal virtual void MergeData(DataSource dataSource) { }
    }
}
