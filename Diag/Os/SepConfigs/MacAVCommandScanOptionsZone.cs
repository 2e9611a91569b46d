namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVCommandScanOptionsZone : Schema {
        
        private MacAVCommandScanOptions[] macAVCommandScanOptionsField;
        [System.Xml.Serialization.XmlElementAttribute("MacAVCommandScanOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVCommandScanOptions[] MacAVCommandScanOptions {
            get {
                return this.macAVCommandScanOptionsField;
            }
            set {
                this.macAVCommandScanOptionsField = value;
            }
        }
    }
}
