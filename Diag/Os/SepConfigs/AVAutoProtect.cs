namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AVAutoProtect : Schema {
        private FileTypes fileTypesField;
        
        private ScanOptions scanOptionsField;
        
        private DriveTypes driveTypesField;
        
        private AdvancedAPScanOptions advancedAPScanOptionsField;
        
        private APActions aPActionsField;
        
        private RemediationOptions remediationOptionsField;
        
        private NotificationOptions notificationOptionsField;
        
        private DownloadAdvisorOptions downloadAdvisorOptionsField;
        
        private string nameField;
        
        private bool enableAutoProtectField;
        
        private bool lockEnableAutoProtectField;
        
        private AVAutoProtectApplyModeEnableAutoProtect applyModeEnableAutoProtectField;
        
        public AVAutoProtect() {
            this.enableAutoProtectField = true;
            this.lockEnableAutoProtectField = false;
            this.applyModeEnableAutoProtectField = AVAutoProtectApplyModeEnableAutoProtect.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileTypes FileTypes {
            get {
                return this.fileTypesField;
            }
            set {
                this.fileTypesField = value;
            }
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
        public DriveTypes DriveTypes {
            get {
                return this.driveTypesField;
            }
            set {
                this.driveTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AdvancedAPScanOptions AdvancedAPScanOptions {
            get {
                return this.advancedAPScanOptionsField;
            }
            set {
                this.advancedAPScanOptionsField = value;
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
        public RemediationOptions RemediationOptions {
            get {
                return this.remediationOptionsField;
            }
            set {
                this.remediationOptionsField = value;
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
        public DownloadAdvisorOptions DownloadAdvisorOptions {
            get {
                return this.downloadAdvisorOptionsField;
            }
            set {
                this.downloadAdvisorOptionsField = value;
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
        [System.ComponentModel.DefaultValueAttribute(AVAutoProtectApplyModeEnableAutoProtect.ADMIN)]
        public AVAutoProtectApplyModeEnableAutoProtect ApplyModeEnableAutoProtect {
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
    public class AVAutoProtectZone : Schema {
        private AVAutoProtect[] aVAutoProtectField;
        
        [System.Xml.Serialization.XmlElementAttribute("AVAutoProtect", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVAutoProtect[] AVAutoProtect {
            get {
                return this.aVAutoProtectField;
            }
            set {
                this.aVAutoProtectField = value;
            }
        }
    }
}
