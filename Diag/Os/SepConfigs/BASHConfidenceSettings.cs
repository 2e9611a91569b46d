namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BASHConfidenceSettings : Schema {
        private BASHHighConfidence bASHHighConfidenceField;
        private BASHLowConfidence bASHLowConfidenceField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHHighConfidence BASHHighConfidence {
            get {
                return this.bASHHighConfidenceField;
            }
            set {
                this.bASHHighConfidenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHLowConfidence BASHLowConfidence {
            get {
                return this.bASHLowConfidenceField;
            }
            set {
                this.bASHLowConfidenceField = value;
            }
        }
    }
}
