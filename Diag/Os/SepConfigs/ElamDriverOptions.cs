namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ElamDriverOptions : Schema {
        private string nameField;
        
        private bool enableElamDriverField;
        
        private bool lockEnableElamDriverField;
        
        private ElamDriverOptionsAlterElamDriverResult alterElamDriverResultField;
        
        private ElamDriverOptionsApplyModeEnabled applyModeEnabledField;
        
        public ElamDriverOptions() {
            this.enableElamDriverField = false;
            this.lockEnableElamDriverField = false;
            this.alterElamDriverResultField = ElamDriverOptionsAlterElamDriverResult.UNKNOWN;
            this.applyModeEnabledField = ElamDriverOptionsApplyModeEnabled.ADMIN;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableElamDriver {
            get {
                return this.enableElamDriverField;
            }
            set {
                this.enableElamDriverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableElamDriver {
            get {
                return this.lockEnableElamDriverField;
            }
            set {
                this.lockEnableElamDriverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ElamDriverOptionsAlterElamDriverResult.UNKNOWN)]
        public ElamDriverOptionsAlterElamDriverResult AlterElamDriverResult {
            get {
                return this.alterElamDriverResultField;
            }
            set {
                this.alterElamDriverResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ElamDriverOptionsApplyModeEnabled.ADMIN)]
        public ElamDriverOptionsApplyModeEnabled ApplyModeEnabled {
            get {
                return this.applyModeEnabledField;
            }
            set {
                this.applyModeEnabledField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ElamDriverOptionsZone : Schema {
        private ElamDriverOptions[] elamDriverOptionsField;
        
        [System.Xml.Serialization.XmlElementAttribute("ElamDriverOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ElamDriverOptions[] ElamDriverOptions {
            get {
                return this.elamDriverOptionsField;
            }
            set {
                this.elamDriverOptionsField = value;
            }
        }
    }
}
