namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HPPPolicyZone : Schema {
        private HPPPolicy[] hPPPolicyField;

        [System.Xml.Serialization.XmlElementAttribute("HPPPolicy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPPolicy[] HPPPolicy {
            get {
                return this.hPPPolicyField;
            }
            set {
                this.hPPPolicyField = value;
            }
        }
    }
}
