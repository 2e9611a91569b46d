namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LinuxAVAutoProtectZone : Schema {
        
        private LinuxAVAutoProtect[] linuxAVAutoProtectField;
        [System.Xml.Serialization.XmlElementAttribute("LinuxAVAutoProtect", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVAutoProtect[] LinuxAVAutoProtect {
            get {
                return this.linuxAVAutoProtectField;
            }
            set {
                this.linuxAVAutoProtectField = value;
            }
        }
    }
}
