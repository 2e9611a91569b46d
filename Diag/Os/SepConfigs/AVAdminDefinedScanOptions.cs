namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AVAdminDefinedScanOptions : Schema {
        private AdvancedScanOptions advancedScanOptionsField;
        
        private AVScheduledScan[] aVScheduledScanField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AdvancedScanOptions AdvancedScanOptions {
            get {
                return this.advancedScanOptionsField;
            }
            set {
                this.advancedScanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AVScheduledScan", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVScheduledScan[] AVScheduledScan {
            get {
                return this.aVScheduledScanField;
            }
            set {
                this.aVScheduledScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
}
