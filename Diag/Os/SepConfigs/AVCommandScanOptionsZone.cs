namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AVCommandScanOptionsZone : Schema {
        private AVCommandScanOptions[] aVCommandScanOptionsField;
        
        [System.Xml.Serialization.XmlElementAttribute("AVCommandScanOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVCommandScanOptions[] AVCommandScanOptions {
            get {
                return this.aVCommandScanOptionsField;
            }
            set {
                this.aVCommandScanOptionsField = value;
            }
        }
    }
}
