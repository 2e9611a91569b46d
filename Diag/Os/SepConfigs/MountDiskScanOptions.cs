namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MountDiskScanOptions : Schema {
        
        private DiskTypes diskTypesField;
        
        private bool enabledField;
        
        private bool showProgressField;
        
        public MountDiskScanOptions() {
            this.enabledField = true;
            this.showProgressField = true;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiskTypes DiskTypes {
            get {
                return this.diskTypesField;
            }
            set {
                this.diskTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ShowProgress {
            get {
                return this.showProgressField;
            }
            set {
                this.showProgressField = value;
            }
        }
    }
}
