namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ApScanOptions : Schema {
        
        private FileListingDetails fileListingDetailsField;
        
        private FolderListingDetails folderListingDetailsField;
        
        private ApScanOptionsWhereToScanFiles whereToScanFilesField;
        
        public ApScanOptions() {
            this.whereToScanFilesField = ApScanOptionsWhereToScanFiles.SCAN_EVERYWHERE;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileListingDetails FileListingDetails {
            get {
                return this.fileListingDetailsField;
            }
            set {
                this.fileListingDetailsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FolderListingDetails FolderListingDetails {
            get {
                return this.folderListingDetailsField;
            }
            set {
                this.folderListingDetailsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ApScanOptionsWhereToScanFiles.SCAN_EVERYWHERE)]
        public ApScanOptionsWhereToScanFiles WhereToScanFiles {
            get {
                return this.whereToScanFilesField;
            }
            set {
                this.whereToScanFilesField = value;
            }
        }
    }
}
