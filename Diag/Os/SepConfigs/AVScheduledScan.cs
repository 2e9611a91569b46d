namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AVScheduledScan : Schema {
        private Description descriptionField;
        
        private Schedule scheduleField;
        
        private Items itemsField;
        
        private ScanFileTypes scanFileTypesField;
        
        private Enhancements enhancementsField;
        
        private CompressedFiles compressedFilesField;
        
        private StorageMigration storageMigrationField;
        
        private ThrottleScan throttleScanField;
        
        private APActions aPActionsField;
        
        private BackupOptions backupOptionsField;
        
        private RemediationOptions remediationOptionsField;
        
        private Notification notificationField;
        
        private RemoteOptions remoteOptionsField;
        
        private ScanLess scanLessField;
        
        private CloudScan cloudScanField;
        
        private string scanIDField;
        
        private bool scanAllDrivesField;
        
        private bool lockScanAllDrivesField;
        
        private AVScheduledScanScanForSecurityRisks scanForSecurityRisksField;
        
        private bool lockScanForSecurityRisksField;
        
        private AVScheduledScanScanType scanTypeField;
        
        private bool lockScanTypeField;
        
        private bool adminDefinedField;
        
        private bool lockAdminDefinedField;
        
        public AVScheduledScan() {
            this.scanAllDrivesField = false;
            this.lockScanAllDrivesField = false;
            this.scanForSecurityRisksField = AVScheduledScanScanForSecurityRisks.VIRAL_HEURISTIC;
            this.lockScanForSecurityRisksField = false;
            this.lockScanTypeField = false;
            this.adminDefinedField = true;
            this.lockAdminDefinedField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Description Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Schedule Schedule {
            get {
                return this.scheduleField;
            }
            set {
                this.scheduleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Items Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanFileTypes ScanFileTypes {
            get {
                return this.scanFileTypesField;
            }
            set {
                this.scanFileTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Enhancements Enhancements {
            get {
                return this.enhancementsField;
            }
            set {
                this.enhancementsField = value;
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
        public StorageMigration StorageMigration {
            get {
                return this.storageMigrationField;
            }
            set {
                this.storageMigrationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ThrottleScan ThrottleScan {
            get {
                return this.throttleScanField;
            }
            set {
                this.throttleScanField = value;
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
        public BackupOptions BackupOptions {
            get {
                return this.backupOptionsField;
            }
            set {
                this.backupOptionsField = value;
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
        public Notification Notification {
            get {
                return this.notificationField;
            }
            set {
                this.notificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RemoteOptions RemoteOptions {
            get {
                return this.remoteOptionsField;
            }
            set {
                this.remoteOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanLess ScanLess {
            get {
                return this.scanLessField;
            }
            set {
                this.scanLessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CloudScan CloudScan {
            get {
                return this.cloudScanField;
            }
            set {
                this.cloudScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ScanID {
            get {
                return this.scanIDField;
            }
            set {
                this.scanIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ScanAllDrives {
            get {
                return this.scanAllDrivesField;
            }
            set {
                this.scanAllDrivesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanAllDrives {
            get {
                return this.lockScanAllDrivesField;
            }
            set {
                this.lockScanAllDrivesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AVScheduledScanScanForSecurityRisks.VIRAL_HEURISTIC)]
        public AVScheduledScanScanForSecurityRisks ScanForSecurityRisks {
            get {
                return this.scanForSecurityRisksField;
            }
            set {
                this.scanForSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanForSecurityRisks {
            get {
                return this.lockScanForSecurityRisksField;
            }
            set {
                this.lockScanForSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AVScheduledScanScanType ScanType {
            get {
                return this.scanTypeField;
            }
            set {
                this.scanTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanType {
            get {
                return this.lockScanTypeField;
            }
            set {
                this.lockScanTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AdminDefined {
            get {
                return this.adminDefinedField;
            }
            set {
                this.adminDefinedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAdminDefined {
            get {
                return this.lockAdminDefinedField;
            }
            set {
                this.lockAdminDefinedField = value;
            }
        }
    }
}
