using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// What a proactive-service reporter leaves in the report: its product, the row of its
    /// document, the texts of its tab and what reports may be merged into it. Stored whole as an
    /// SdVarClass row; each reporter writes one.
    /// </summary>
    [Serializable]
    public class ProactiveService : DbVarClass<ProactiveService>
    {
        protected override string Dll { get { return "ScriptEngine.dll"; } }

        public string Product { get; set; }

        /// <summary>The SdPsDoc row of the service's document; 0 when it has none.</summary>
        public long SdPsDocRowId { get; set; }

        /// <summary>Name of the reporter class that wrote the service.</summary>
        public string SourceClassName { get; set; }

        public PsUiStrings UiStrings { get; set; }

        /// <summary>Reports that may be merged into this one, one row each; may be null.</summary>
        public DataTable MergeReportsFrom { get; set; }

        /// <summary>Tables copied from each merged report.</summary>
        public List<string> MergeDatabaseTables { get; set; }

        public ProactiveService()
        {
            MergeDatabaseTables = new List<string>();
        }

        /// <summary>
        /// The reporter that writes the service; only its name is kept.
        /// </summary>
        [XmlIgnore]
        public ObjectName SourceCollector
        {
            get { return new ObjectName(SourceClassName); }
            set { SourceClassName = value == null ? null : value.Name; }
        }

        /// <summary>
        /// Every service stored in the report.
        /// </summary>
        public static List<ProactiveService> Lookup(Db db)
        {
            return LookupList(db, App.Current.ExecutionDir);
        }

        /// <summary>
        /// The service's document, read from the open report; null when it has none.
        /// </summary>
        public Document.SdPsDoc GetDoc()
        {
            if (SdPsDocRowId == 0)
                return null;
            using (var db = Help.Globals.UserSdb.Current.OpenDb())
            {
                return Document.SdPsDoc.Read(db, SdPsDocRowId);
            }
        }
    }
}
