namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVAdminDefinedScanOptionsZone : Schema {
        
        private MacAVAdminDefinedScanOptions[] macAVAdminDefinedScanOptionsField;
        [System.Xml.Serialization.XmlElementAttribute("MacAVAdminDefinedScanOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVAdminDefinedScanOptions[] MacAVAdminDefinedScanOptions {
            get {
                return this.macAVAdminDefinedScanOptionsField;
            }
            set {
                this.macAVAdminDefinedScanOptionsField = value;
            }
        }
    }
}
