using System;
using System.Windows;
using System.Windows.Documents;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// This class is used to load a flow document that already exist
    /// in the diag.tdb4 file.
    /// </summary>
    public sealed class FlowDoc3Loader : FlowDoc3
    {
        private readonly string _Name;

        /// <summary>
        /// Create the loader by specifying the name (not the CreateClass of the FlowDoc).
        /// </summary>
        /// <param name="name"></param>
        public FlowDoc3Loader(string name)
        {
            _Name = name;
        }

        /// <summary>
        /// Load the document specified by the Name.
        /// </summary>
        /// <returns></returns>
        public FlowDocument Load()
        {
            CreateDoc();
            return FlowDocument;
        }

        /// <summary>
        /// Load the flowdocument from the xaml file in the FlowDoc table .
        /// </summary>
        /// <returns></returns>
        public override void CreateDoc()
        {
            using (Db db = Help.Globals.UserSdb.Current.OpenDb())
            {
                FlowDocDb = FlowDoc.Lookup(db, _Name);
                // Throws if no document has this name, because the lookup result is used without a
                // null check. A stored text that does not parse gives a null document.
                FlowDocument = FlowDoc3.Convert(FlowDocDb.Doc);
            }
        }
    }
}
