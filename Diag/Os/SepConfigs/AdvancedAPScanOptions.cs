namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AdvancedAPScanOptions : Schema {
        
        private CompressedFiles compressedFilesField;
        
        private FileScanningOptions fileScanningOptionsField;
        
        private FileCacheOptions fileCacheOptionsField;
        
        private AutoEnablerOptions autoEnablerOptionsField;
        
        private ThreatTracerOptions threatTracerOptionsField;
        
        private HeuristicsOptions heuristicsOptionsField;
        
        private NetworkOptions networkOptionsField;
        
        private FloppyOptions floppyOptionsField;
        
        private BackupOptions backupOptionsField;
        
        private VirusLikeActivityOptions virusLikeActivityOptionsField;
        
        private bool systemStartField;
        
        private bool lockSystemStartField;
        
        private AdvancedAPScanOptionsApplyModeSystemStart applyModeSystemStartField;
        
        private bool stopAndReloadAutoProtectField;
        
        private bool lockStopAndReloadAutoProtectField;
        
        private AdvancedAPScanOptionsApplyModeStopAndReloadAutoProtect applyModeStopAndReloadAutoProtectField;
        
        private AdvancedAPScanOptionsCleanFailureAction cleanFailureActionField;
        
        public AdvancedAPScanOptions() {
            this.systemStartField = true;
            this.lockSystemStartField = false;
            this.applyModeSystemStartField = AdvancedAPScanOptionsApplyModeSystemStart.ADMIN;
            this.stopAndReloadAutoProtectField = true;
            this.lockStopAndReloadAutoProtectField = false;
            this.applyModeStopAndReloadAutoProtectField = AdvancedAPScanOptionsApplyModeStopAndReloadAutoProtect.ADMIN;
            this.cleanFailureActionField = AdvancedAPScanOptionsCleanFailureAction.DENY_IF_FAILED;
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
        public FileScanningOptions FileScanningOptions {
            get {
                return this.fileScanningOptionsField;
            }
            set {
                this.fileScanningOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileCacheOptions FileCacheOptions {
            get {
                return this.fileCacheOptionsField;
            }
            set {
                this.fileCacheOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AutoEnablerOptions AutoEnablerOptions {
            get {
                return this.autoEnablerOptionsField;
            }
            set {
                this.autoEnablerOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ThreatTracerOptions ThreatTracerOptions {
            get {
                return this.threatTracerOptionsField;
            }
            set {
                this.threatTracerOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HeuristicsOptions HeuristicsOptions {
            get {
                return this.heuristicsOptionsField;
            }
            set {
                this.heuristicsOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetworkOptions NetworkOptions {
            get {
                return this.networkOptionsField;
            }
            set {
                this.networkOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FloppyOptions FloppyOptions {
            get {
                return this.floppyOptionsField;
            }
            set {
                this.floppyOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BackupOptions BackupOptions {
            get {
                return this.backupOptionsField;
            }
            set {
                this.backupOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public VirusLikeActivityOptions VirusLikeActivityOptions {
            get {
                return this.virusLikeActivityOptionsField;
            }
            set {
                this.virusLikeActivityOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SystemStart {
            get {
                return this.systemStartField;
            }
            set {
                this.systemStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSystemStart {
            get {
                return this.lockSystemStartField;
            }
            set {
                this.lockSystemStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdvancedAPScanOptionsApplyModeSystemStart.ADMIN)]
        public AdvancedAPScanOptionsApplyModeSystemStart ApplyModeSystemStart {
            get {
                return this.applyModeSystemStartField;
            }
            set {
                this.applyModeSystemStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool StopAndReloadAutoProtect {
            get {
                return this.stopAndReloadAutoProtectField;
            }
            set {
                this.stopAndReloadAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockStopAndReloadAutoProtect {
            get {
                return this.lockStopAndReloadAutoProtectField;
            }
            set {
                this.lockStopAndReloadAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdvancedAPScanOptionsApplyModeStopAndReloadAutoProtect.ADMIN)]
        public AdvancedAPScanOptionsApplyModeStopAndReloadAutoProtect ApplyModeStopAndReloadAutoProtect {
            get {
                return this.applyModeStopAndReloadAutoProtectField;
            }
            set {
                this.applyModeStopAndReloadAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdvancedAPScanOptionsCleanFailureAction.DENY_IF_FAILED)]
        public AdvancedAPScanOptionsCleanFailureAction CleanFailureAction {
            get {
                return this.cleanFailureActionField;
            }
            set {
                this.cleanFailureActionField = value;
            }
        }
    }
}
