namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileTypes : Schema {
        
        private SelectedExtensionsList selectedExtensionsListField;
        
        private bool smartScanField;
        
        private bool lockSmartScanField;
        
        private FileTypesApplyModeSmartScan applyModeSmartScanField;
        
        private bool selectedExtensionsField;
        
        private bool lockSelectedExtensionsField;
        
        private FileTypesApplyModeSelectedExtensions applyModeSelectedExtensionsField;
        
        public FileTypes() {
            this.smartScanField = true;
            this.lockSmartScanField = false;
            this.applyModeSmartScanField = FileTypesApplyModeSmartScan.ADMIN;
            this.selectedExtensionsField = false;
            this.lockSelectedExtensionsField = false;
            this.applyModeSelectedExtensionsField = FileTypesApplyModeSelectedExtensions.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SelectedExtensionsList SelectedExtensionsList {
            get {
                return this.selectedExtensionsListField;
            }
            set {
                this.selectedExtensionsListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SmartScan {
            get {
                return this.smartScanField;
            }
            set {
                this.smartScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSmartScan {
            get {
                return this.lockSmartScanField;
            }
            set {
                this.lockSmartScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileTypesApplyModeSmartScan.ADMIN)]
        public FileTypesApplyModeSmartScan ApplyModeSmartScan {
            get {
                return this.applyModeSmartScanField;
            }
            set {
                this.applyModeSmartScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SelectedExtensions {
            get {
                return this.selectedExtensionsField;
            }
            set {
                this.selectedExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSelectedExtensions {
            get {
                return this.lockSelectedExtensionsField;
            }
            set {
                this.lockSelectedExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileTypesApplyModeSelectedExtensions.ADMIN)]
        public FileTypesApplyModeSelectedExtensions ApplyModeSelectedExtensions {
            get {
                return this.applyModeSelectedExtensionsField;
            }
            set {
                this.applyModeSelectedExtensionsField = value;
            }
        }
    }
}
