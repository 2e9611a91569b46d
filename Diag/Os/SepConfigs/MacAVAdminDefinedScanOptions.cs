namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVAdminDefinedScanOptions : Schema {
        
        private MacGeneralScanSettings macGeneralScanSettingsField;
        
        private MacAVScanSettings[] macAVScanSettingsField;
        
        private MacScanNotification macScanNotificationField;
        
        private string nameField;
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacGeneralScanSettings MacGeneralScanSettings {
            get {
                return this.macGeneralScanSettingsField;
            }
            set {
                this.macGeneralScanSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MacAVScanSettings", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVScanSettings[] MacAVScanSettings {
            get {
                return this.macAVScanSettingsField;
            }
            set {
                this.macAVScanSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacScanNotification MacScanNotification {
            get {
                return this.macScanNotificationField;
            }
            set {
                this.macScanNotificationField = value;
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
