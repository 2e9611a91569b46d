namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVAutoProtect : Schema {
        private ScanOptions scanOptionsField;
        
        private APActions aPActionsField;
        
        private NotificationOptions notificationOptionsField;
        
        private CompressedFiles compressedFilesField;
        
        private ApScanOptions apScanOptionsField;
        
        private MountDiskScanOptions mountDiskScanOptionsField;
        
        private OptimizedMountScan optimizedMountScanField;
        
        private string nameField;
        
        private bool enableAutoProtectField;
        
        private bool lockEnableAutoProtectField;
        
        private MacAVAutoProtectApplyModeEnableAutoProtect applyModeEnableAutoProtectField;
        
        public MacAVAutoProtect() {
            this.enableAutoProtectField = true;
            this.lockEnableAutoProtectField = false;
            this.applyModeEnableAutoProtectField = MacAVAutoProtectApplyModeEnableAutoProtect.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanOptions ScanOptions {
            get {
                return this.scanOptionsField;
            }
            set {
                this.scanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public APActions APActions {
            get {
                return this.aPActionsField;
            }
            set {
                this.aPActionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NotificationOptions NotificationOptions {
            get {
                return this.notificationOptionsField;
            }
            set {
                this.notificationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CompressedFiles CompressedFiles {
            get {
                return this.compressedFilesField;
            }
            set {
                this.compressedFilesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ApScanOptions ApScanOptions {
            get {
                return this.apScanOptionsField;
            }
            set {
                this.apScanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MountDiskScanOptions MountDiskScanOptions {
            get {
                return this.mountDiskScanOptionsField;
            }
            set {
                this.mountDiskScanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OptimizedMountScan OptimizedMountScan {
            get {
                return this.optimizedMountScanField;
            }
            set {
                this.optimizedMountScanField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableAutoProtect {
            get {
                return this.enableAutoProtectField;
            }
            set {
                this.enableAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableAutoProtect {
            get {
                return this.lockEnableAutoProtectField;
            }
            set {
                this.lockEnableAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacAVAutoProtectApplyModeEnableAutoProtect.ADMIN)]
        public MacAVAutoProtectApplyModeEnableAutoProtect ApplyModeEnableAutoProtect {
            get {
                return this.applyModeEnableAutoProtectField;
            }
            set {
                this.applyModeEnableAutoProtectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVAutoProtectZone : Schema {
        private MacAVAutoProtect[] macAVAutoProtectField;
        
        [System.Xml.Serialization.XmlElementAttribute("MacAVAutoProtect", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVAutoProtect[] MacAVAutoProtect {
            get {
                return this.macAVAutoProtectField;
            }
            set {
                this.macAVAutoProtectField = value;
            }
        }
    }
}
