/*
 * Stores a SQL query as a grid view. The query is kept as given and is wrapped in a serializable
 * SqlSelectSerialize only when the object to store is requested.
 */
using Alvovio.Diag;

namespace Alvovio.Diag.Framework
{
    public class ScGridView : SdvView
    {
        #region Private members

        private string _DisplayedBy = "SdvData.Grid";

        #endregion
        #region SdvContent overrides

        virtual public Sql Sql { get; set; }
        
        public override string DisplayedBy
        {
            get { return _DisplayedBy; }
        }

        public override object XmlObject
        {
            // A new wrapper is built on each read, so it reflects whatever Sql is set at that
            // time.
            get { return new SqlSelectSerialize(Sql); }
        }

        public override string XmlAssembly
        {
            get { return "Db.dll"; }
        }

        #endregion
        #region Construction
       
        public ScGridView(Sql sql, ObjectName source, string path)
            : base(source, path)
        {
            Sql = sql;
        }

        public ScGridView(Sql sql, ObjectName source, string path, string displayedBy)
            : this(sql, source, path)
        {
            // Replaces the default viewer key SdvData.Grid.
            _DisplayedBy = displayedBy;
        }
       
        #endregion
   }
}
