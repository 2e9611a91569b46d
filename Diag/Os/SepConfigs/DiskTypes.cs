namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DiskTypes : Schema {
        
        private bool allField;
        
        private bool audioVideoDiskField;
        
        private bool dataDiskField;
        
        private bool iPODField;
        
        private bool allOtherDisksField;
        
        public DiskTypes() {
            this.allField = false;
            this.audioVideoDiskField = false;
            this.dataDiskField = true;
            this.iPODField = true;
            this.allOtherDisksField = true;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool All {
            get {
                return this.allField;
            }
            set {
                this.allField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AudioVideoDisk {
            get {
                return this.audioVideoDiskField;
            }
            set {
                this.audioVideoDiskField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DataDisk {
            get {
                return this.dataDiskField;
            }
            set {
                this.dataDiskField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool IPOD {
            get {
                return this.iPODField;
            }
            set {
                this.iPODField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllOtherDisks {
            get {
                return this.allOtherDisksField;
            }
            set {
                this.allOtherDisksField = value;
            }
        }
    }
}
