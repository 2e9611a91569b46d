/*
 * An abstract chart element that holds its data either as a DataTable or as a DataSource that can
 * fill one. Before display, the table is loaded from the source only if no table is present yet.
 * Before serialization, a static source is swapped for its table so that only the data is stored.
 */
using System;
using System.Windows.Markup;
using System.Data;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [ContentProperty("DataSource")]
    public abstract class Chart : Element, IBeforeDisplay, IBeforeSerialize
    {
        private System.Data.DataTable _DataTable;
        public DataTable DataTable { get { return _DataTable; } set { _DataTable = value; if (_DataTable != null) _DataTable.RemotingFormat = System.Data.SerializationFormat.Binary; } }
        public DataSource DataSource { get; set; }
        
        public void BeforeDisplay() { if (DataTable == null && DataSource != null) DataTable = DataSource.BeforeDisplay(); }
        public void BeforeSerialize()
        {
            if (DataSource == null || !DataSource.IsStatic) return;
            DataTable = DataSource.BeforeSerialize();
            DataSource = null;
        }
    }
}
