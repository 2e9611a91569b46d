namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectedExtensionsList : Schema {
        
        private Item[] itemField;
        
        private bool lockedField;
        
        private SelectedExtensionsListApplyMode applyModeField;
        
        public SelectedExtensionsList() {
            this.lockedField = false;
            this.applyModeField = SelectedExtensionsListApplyMode.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Item[] Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedExtensionsListApplyMode.ADMIN)]
        public SelectedExtensionsListApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }
    }
}
