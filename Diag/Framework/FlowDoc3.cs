using System;
using System.IO;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Os;
using System.Windows.Controls;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// The base class for all flow document. It defines the Create func
    /// to trace the steps to load and create flow document.
    /// </summary>
    public abstract class FlowDoc3
    {
        /// <summary>
        /// The keyword to identify the documents that should be created to a summary document.
        /// └─This is what ties them together
        /// </summary>
        public const string OsSummary = "OsSummary";

        /// <summary>
        /// Create the doc. Documents built from a model in their constructor have nothing more
        /// to create.
        /// </summary>
        public virtual void CreateDoc()
        {
        }

        /// <summary>
        /// The flow document to display.
        /// </summary>
        public FlowDocument FlowDocument { get; protected set; }

        /// <summary>
        /// The original flow document data in diag.tdb4 file.
        /// </summary>
        public FlowDoc FlowDocDb { get; protected set; }

        /// <summary>
        /// The connection to the database.
        /// </summary>
        public Db Db { get; set; }

        /// <summary>
        /// The default constructor to be derived.
        /// </summary>
        protected FlowDoc3()
        {
        }

        /// <summary>
        /// The constructor to create the FlowDoc3 from a flow doc.
        /// </summary>
        /// <param name="flowDocument"></param>
        protected FlowDoc3(FlowDocument flowDocument)
        {
            FlowDocument = flowDocument;
        }

        /// <summary>
        /// A constructor to create a FlowDoc3 from a flowdoc from the diag.tdb4 file.
        /// </summary>
        /// <param name="flowDocDb"></param>
        protected FlowDoc3(FlowDoc flowDocDb)
        {
            FlowDocDb = flowDocDb;
        }

        /// <summary>
        /// Create the document by calling CreateFlowDoc and CreateDoc.
        /// </summary>
        public void Create(Db db, FlowDoc flowDoc)
        {
            Db = db;
            FlowDocDb = flowDoc;

            try
            {
                CreateFlowDoc();

                CreateDoc();

                FlowDocDb.Update(Db, XamlWriter.Save(FlowDocument));
            }
            catch (Exception ex)
            {
                // Failures are reported, not thrown, so one broken document does not stop the
                // others in a batch.
                ex.ReportTo(ReportException.To.TechSupport);
            }
        }

        /// <summary>
        /// Create a FlowDocument to be written to the Diag.tdb4 file.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="name"></param>
        /// <param name="source"></param>
        public FlowDoc Write(Db db, string name, ObjectName source)
        {
            // The document is saved as markup, so it must exist before Write is called.
            FlowDoc flowDoc = new FlowDoc(name, XamlWriter.Save(FlowDocument), source);
            flowDoc.Write(db);

            return flowDoc;
        }

        /// <summary>
        /// Create the flowdocument by parsing the xaml text in the diag.tdb4 file.
        /// </summary>
        private void CreateFlowDoc()
        {
            XmlReader readerXaml = XmlReader.Create(new StringReader(FlowDocDb.Xaml) );
            FlowDocument = (FlowDocument) SdXamlReader.Load(readerXaml);
        }

        /// <summary>
        /// A static method to convert the xaml text to flow document.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static FlowDocument Convert(object value)
        {
            // Null input and markup that does not parse both return null instead of throwing.
            if (value != null)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    // The stream is rewound after flushing so the reader starts at the first byte
                    // written.
                    StreamWriter w = new StreamWriter(ms);
                    w.Write(value);
                    w.Flush();
                    ms.Position = 0;
                    return (FlowDocument)SdXamlReader.Load(ms);
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// This method creates the documents that have no content yet.
        /// </summary>
        /// <param name="db"></param>
        public static void UpdateEmptyDocs(Db db)
        {
            // Selects only the rows whose stored document is still null.
            SqlWhere where = new SqlWhere();
            where.And(SdFlowDocTbl.FlowDoc, SqlWhere.Operator.NULL, string.Empty);

            List<FlowDoc> src = TableRow<FlowDoc, SdFlowDocTbl>.LookupList(db, where);
            foreach (FlowDoc flowDoc in src)
            {
                FlowDoc3 flowDoc3 = CreateClass(flowDoc.CreateClass);
                // Rows whose class name cannot be resolved are skipped silently.
                if (flowDoc3 != null)
                    flowDoc3.Create(db, flowDoc);
            }
        }

        public static void UpdateEmptyDoc(Db db, long rowId)
        {
            FlowDoc flowDoc = FlowDoc.Lookup(db, rowId);
            UpdateEmptyDoc(db, flowDoc);
        }

        public static void UpdateEmptyDoc(Db db, string name)
        {
            FlowDoc flowDoc = FlowDoc.Lookup(db, name);
            UpdateEmptyDoc(db, flowDoc);
        }

        private static void UpdateEmptyDoc(Db db, FlowDoc flowDoc)
        {
            if (flowDoc != null)
            {
                FlowDoc3 flowDoc3 = CreateClass(flowDoc.CreateClass);
                if (flowDoc3 != null)
                    flowDoc3.Create(db, flowDoc);
            }
        }

        private static FlowDoc3 CreateClass(string className)
        {
            // See if the class exists
            Type type = Type.GetType(className);
            if (type == null)
            {
                // The name may not include the namespace, search for this in the frame work.
                // ────because the namespace may not be available.
                type = Type.GetType("Alvovio.Diag.Framework." + className);
                if(type == null)
                    return null;
            }
            // The type needs a public parameterless constructor; a type that is not a FlowDoc3
            // gives null.
            return Activator.CreateInstance(type) as FlowDoc3;
        }

        /// <summary>
        /// Create the OsSummary using the flow documents that has OsSummary key.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="flowDocList"></param>
        public static FlowDocument CreateSummary(Db db, List<FlowDoc> flowDocList)
        {
            // Create the categories side list.
            FlowDocument summaryDoc = null;
            
            // Create the doc.
            try
            {
                XmlReader readerXaml = XmlReader.Create(new StringReader(SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.Framework.Docs.SummaryDoc.xaml")));
                summaryDoc = (FlowDocument)SdXamlReader.Load(readerXaml);
            }
            catch (Exception)
            {
                return null;
            }

            //Parse the SummaryDoc with flow document that are found to display OsSummary       

            foreach (FlowDoc flowDoc in flowDocList)
            {
                // Blocks are appended in list order, each document after the one before it.
                AddToSummaryDoc(summaryDoc, flowDoc);
            }

            return summaryDoc;
        }

        internal static LocalizeType ConvertLocalizeType(PsElement.LocalizeType localize)
        {
            switch (localize)
            {
                case PsElement.LocalizeType.None:
                    return LocalizeType.DoNotLocalize;
                case PsElement.LocalizeType.Local:
                    return LocalizeType.Local;
                case PsElement.LocalizeType.Sdb:
                    return LocalizeType.Sdb;
                default:
                    // Any unknown value is treated as not localized.
                    return LocalizeType.DoNotLocalize;
            }
        }

        private static void AddToSummaryDoc(FlowDocument summaryDoc, FlowDoc sourceDoc)
        {
            try
            {
                // Blocks are copied into a list first, because adding moves each block out of its
                // source collection. A source that fails to convert is skipped.
                List<Block> listBlock = new List<Block>(Convert(sourceDoc.Doc).Blocks);
                summaryDoc.Blocks.AddRange(listBlock);
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// How to localize the text
        /// </summary>
        public enum LocalizeType
        {
            /// <summary>
            /// Do Not Localize
            /// </summary>
            DoNotLocalize, // None means do not localize
            /// <summary>
            /// Local the text with local.tdb4
            /// </summary>
            Local, // Local means issue/support/local.tdb4
            /// <summary>
            /// Localize the text with language file sdb_lang.tdb4
            /// </summary>
            Sdb, // Sdb means Resource.tdb4

            // Names the proactive-service views use.
            None = DoNotLocalize,
            All = Local,
            FirstCell = Sdb,
        }
    }
}
