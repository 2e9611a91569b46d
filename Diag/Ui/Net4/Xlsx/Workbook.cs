/*
 * Writes a spreadsheet as an Open Packaging Convention (XLSX) package, building each part as XML.
 * Save(filepath) writes every part in one pass and empties Sheets as it goes. IncrementalSave and
 * FinishSave work together on the path passed to the constructor: IncrementalSave streams each
 * unsaved sheet into the package, then FinishSave writes the root relationships, workbook,
 * workbook relationships and shared strings and closes the file. A sheet's number n must agree
 * across its part name sheetN.xml, the rIdN entry in the workbook relationships, and the sheetId
 * and r:id attributes in workbook.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using Alvovio.Diag.Ui.Net4.Xlsx;

namespace Alvovio.Diag.Ui.Net4.Xlsx
{
    public class Workbook : IDisposable
    {
        private string _FilePath;
        private Package _Package;
        /// <summary>
        /// Count of sheet parts already written by IncrementalSave, so numbering continues across
        /// calls instead of restarting at 1.
        /// </summary>
        private int _SheetNumber;
        private List<Worksheet> _Sheets = new List<Worksheet>();
        private SharedStrings _Strings = new SharedStrings();

        #region public methods

        public Workbook()
		{
		}

        public Workbook( string filepath )
        {
            this._FilePath = filepath;
        }
        
		/// <summary>
		/// Closes the package without writing the workbook, relationship or shared-string parts;
		/// only FinishSave or Save adds those.
		/// </summary>
		public void Dispose()
		{
			if ( _Package != null )
			{
				((IDisposable) _Package).Dispose();
			}

			if ( _Strings != null )
			{
				_Strings.Dispose(); _Strings = null;
			}
		}
		
		~Workbook()
		{
			this.Dispose();
		}
		
		public List<Worksheet> Sheets { get { return _Sheets; } }
		public SharedStrings Strings { get { return _Strings; } }
		#endregion
		/// <summary>
		/// Opens the package lazily on first use and reuses it afterwards; returns false when no
		/// path was given, so IncrementalSave does nothing then.
		/// </summary>
		private bool OpenPackage()
		{
            if ( _Package == null && string.IsNullOrEmpty( _FilePath ) == false )
            {
                // FileMode.Create replaces any existing file at the path.
                _Package = Package.Open( _FilePath, FileMode.Create, FileAccess.ReadWrite );
            }

            return _Package != null;
		}

        public void IncrementalSave()
        {
			if ( OpenPackage() )
			{
				// Sheets are numbered in list order among those not yet saved. WorkbookRelsXml
				// later numbers by list position, so the two agree only if sheets are saved in the
				// order they sit in Sheets. For example, saving sheets 1 and 2, then adding a
				// third and saving again, gives sheet3.xml.
				foreach ( var sheet in Sheets )
				{
					if ( sheet.IsSaved == false )
					{
						++_SheetNumber;
						SavePart( _Package, "xl\\worksheets\\sheet" + _SheetNumber + ".xml", sheet.Xml, ContentTypes.Worksheet );
						sheet.IsSaved = true;
					}
				}
			}
        }

        public void FinishSave()
        {
			if ( _Package != null )
			{
				try
				{
					// Disposing the package closes it, which writes the finished archive to disk;
					// the finally clears the field even if a part write throws, so a later Dispose
					// or FinishSave won't touch the closed package.
					using ( _Package ) // don't forget that close!
					{
						// workbook.xml and its relationships are built from Sheets at this point,
						// so Sheets must still hold every sheet saved incrementally.
						SavePart( _Package, "_rels\\.rels", TopRelsXml, ContentTypes.PackageRels );
						SavePart( _Package, "xl\\workbook.xml", Xml, ContentTypes.Workbook );
						SavePart( _Package, "xl\\_rels\\workbook.xml.rels", WorkbookRelsXml, ContentTypes.PackageRels );
						SavePart( _Package, "xl\\sharedStrings.xml", _Strings.Xml, ContentTypes.SharedStrings );
					}
				}
				finally
				{
					_Package = null;
				}
			}
        }

        public void Save( string filepath )
        {
            using ( var package = Package.Open( filepath, FileMode.Create, FileAccess.ReadWrite ) ) // don't forget that close!
            {
                // The workbook and its relationships are written before the loop below, because
                // that loop removes sheets from the list these parts are built from.
                SavePart( package, "_rels\\.rels", TopRelsXml, ContentTypes.PackageRels );
                SavePart( package, "xl\\workbook.xml", Xml, ContentTypes.Workbook );
                SavePart( package, "xl\\_rels\\workbook.xml.rels", WorkbookRelsXml, ContentTypes.PackageRels );

                var snum = Sheets.Count;
                for ( var sn = 1; sn <= snum; ++sn )
                {
                    // Always takes index 0 and then removes it, so each sheet becomes unreferenced
                    // once written; after Save returns, Sheets is empty.
                    var sheet = Sheets[0];
                    SavePart( package, "xl\\worksheets\\sheet" + sn + ".xml", sheet.Xml, ContentTypes.Worksheet );
                    Sheets.RemoveAt( 0 );
                }

                SavePart( package, "xl\\sharedStrings.xml", _Strings.Xml, ContentTypes.SharedStrings );
            }
        }

        #region private methods
        /// <summary>
        /// Converts the backslash path to a relative part URI such as /xl/workbook.xml and writes
        /// the element as a full XML document. Package.CreatePart throws if a part with that name
        /// already exists in the package.
        /// </summary>
        private void SavePart( Package package, string packed_path, XElement xml, string content_type )
        {
			using ( var stream = package.CreatePart( PackUriHelper.CreatePartUri( new Uri( packed_path.Replace( '\\', '/' ), UriKind.Relative ) ), content_type, CompressionOption.Maximum ).GetStream( FileMode.Open, FileAccess.Write ) )
			{
				using ( XmlWriter w = XmlWriter.Create( stream ) )
				{
					new XDocument( xml ).WriteTo( w );
				}
			}
        }

        /// <summary>
        /// Overload for streaming elements, whose content is produced while it is written rather
        /// than built in memory first.
        /// </summary>
        private void SavePart( Package package, string packed_path, XStreamingElement xml, string content_type )
        {
			using ( var stream = package.CreatePart( PackUriHelper.CreatePartUri( new Uri( packed_path.Replace( '\\', '/' ), UriKind.Relative ) ), content_type, CompressionOption.Maximum ).GetStream( FileMode.Open, FileAccess.Write ) )
			{
				using ( XmlWriter w = XmlWriter.Create( stream ) )
				{
					xml.Save( w );
				}
			}
        }
		#endregion
		
		#region private class properties
        private class WorkbookBook : XElement
        {
            public WorkbookBook( IEnumerable<Worksheet> sheets )
                : base( XName.Get( "workbook", Namespaces.Main ),
                        new XAttribute( XNamespace.Xmlns + "r", Namespaces.DocRelationships ),
                        new WorkbookSheets( sheets )
              )
            { }
        }
        
        private class WorkbookSheets : XElement
        {
            public WorkbookSheets( IEnumerable<Worksheet> sheets )
                : base( XName.Get( "sheets", Namespaces.Main ) )
            {
                // Shared across all sheet entries so name clashes are detected over the whole
                // workbook.
                var taken_names = new Set<string>();
                var num = 1;
                foreach ( var ws in sheets )
                {
                    Add( new WorkbookSheet( num, ws, taken_names ) );
                    ++num;
                }
            }
        }

        private class WorkbookSheet : XElement
        {
            public WorkbookSheet( int n, Worksheet sheet, Set<string> taken_names )
                : base( XName.Get( "sheet", Namespaces.Main ) )
            {
                SetAttributeValue( "name", ResolveConflict( sheet.Name, taken_names ) );
                SetAttributeValue( "sheetId", n.ToString() );
                // sheetId and the relationship id both use the sheet's 1-based position, matching
                // the rIdN numbering in WorkbookRelsXml.
                SetAttributeValue( XName.Get( "id", Namespaces.DocRelationships ), "rId" + n );
            }

            /// <summary>
            /// Comparison is case-insensitive through lowercase keys, while the returned name keeps
            /// its case. For example, with "Data" taken, "data" becomes "data1", and a further
            /// "DATA" becomes "DATA2", since each retry restarts from the original name.
            /// </summary>
            private string ResolveConflict( string name, Set<string> taken )
            {
                int num = 1;
                var base_name = name;
                while ( taken.Contains( name.ToLowerInvariant() ) )
                {
                    name = Combine( base_name, num.ToString() );
                    ++num;
                }
                taken.Add( name.ToLowerInvariant() );
                return name;
            }
            private string Combine( string base_name, string suffix )
            {
                // Only suffixed names are cut to 31 characters. For a 31-character base with
                // suffix "1", the first 30 characters are kept and "1" is appended.
                if ( base_name.Length + suffix.Length > 31 )
                {
                    base_name = base_name.Substring( 0, 31 - suffix.Length );
                }
                return base_name + suffix;
            }
        }
		#endregion
		
		#region Content types and relationships

        private class ContentTypesTypes : XElement
        {
            public ContentTypesTypes( params object[] content )
                : base( XName.Get( "Types", Namespaces.ContentTypes ), content )
            { }
        }

        private class ContentTypesDefault : XElement
        {
            public ContentTypesDefault( string extension, string content_type )
                : base( XName.Get( "Default", Namespaces.ContentTypes ) )
            {
                SetAttributeValue( "Extension", extension );
                SetAttributeValue( "ContentType", content_type );
            }
        }

        private class ContentTypesOverride : XElement
        {
            public ContentTypesOverride( string part_name, string content_type )
                : base( XName.Get( "Override", Namespaces.ContentTypes ) )
            {
                SetAttributeValue( "PartName", part_name );
                SetAttributeValue( "ContentType", content_type );
            }
        }
        
        private class Relationships : XElement
        {
            public Relationships( params object[] content )
                : base( XName.Get( "Relationships", Namespaces.Relationships ), content )
            { }
        }

        private class Relationship : XElement
        {
            public Relationship( int n, string target, string type )
                : base( XName.Get( "Relationship", Namespaces.Relationships ) )
            {
                SetAttributeValue( "Id", "rId" + n );
                SetAttributeValue( "Type", type );
                SetAttributeValue( "Target", target );
            }
        }

        private XElement Xml { get { return new WorkbookBook( Sheets ); } }
        /// <summary>
        /// The root relationship points the package at xl/workbook.xml as its main office document.
        /// </summary>
        private XElement TopRelsXml { get { return new Relationships( new Relationship( 1, "xl/workbook.xml", Namespaces.DocRelationships + "/officeDocument" ) ); } }

        private XElement WorkbookRelsXml
        {
            get
            {
                var content = new Relationships();
                var n = 1;
                foreach ( var sheet in Sheets )
                {
                    // The target is relative to the xl folder, so "worksheets/sheet2.xml" resolves
                    // to xl/worksheets/sheet2.xml.
                    content.Add( new Relationship( n, "worksheets/sheet" + n + ".xml", Namespaces.DocRelationships + "/worksheet" ) );
                    ++n;
                }
                // The shared strings take the id after the last sheet. With three sheets that is
                // rId4.
                content.Add( new Relationship( n, "sharedStrings.xml", Namespaces.DocRelationships + "/sharedStrings" ) );
                return content;
            }
        }

        /// <summary>
        /// MIME content types recorded for each part when it is created.
        /// </summary>
        internal static class ContentTypes
        {
            public const string Xml = "application/xml";
            public const string PackageRels = "application/vnd.openxmlformats-package.relationships+xml";
            public const string SharedStrings = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
            public const string Workbook = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
            public const string Worksheet = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        }

        /// <summary>
        /// XML namespaces for the package, relationship and SpreadsheetML vocabularies.
        /// DocRelationships also serves as the prefix for relationship type URIs.
        /// </summary>
        internal static class Namespaces
        {
            public const string ContentTypes = "http://schemas.openxmlformats.org/package/2006/content-types";
            public const string Relationships = "http://schemas.openxmlformats.org/package/2006/relationships";
            public const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            public const string DocRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        }
        #endregion
    }
}
