namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileScanningOptions : Schema {
        private SafeProcessExclusionList safeProcessExclusionListField;
        
        private bool scanOnReadField;
        
        private bool lockScanOnReadField;
        
        private FileScanningOptionsApplyModeScanOnRead applyModeScanOnReadField;
        
        private bool scanOnExecField;
        
        private bool lockScanOnExecField;
        
        private FileScanningOptionsApplyModeScanOnExec applyModeScanOnExecField;
        
        private bool scanOnModifyField;
        
        private bool lockScanOnModifyField;
        
        private FileScanningOptionsApplyModeScanOnModify applyModeScanOnModifyField;
        
        private bool scanFilesOpenForBackupField;
        
        private bool lockScanFilesOpenForBackupField;
        
        private FileScanningOptionsApplyModeScanFilesOpenForBackup applyModeScanFilesOpenForBackupField;
        
        private bool forLeaveAloneDeleteInfectedOnCreateField;
        
        private bool forLeaveAloneDeleteInfectedOnCreateSRTField;
        
        private bool lockForLeaveAloneDeleteInfectedOnCreateField;
        
        private FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreate applyModeForLeaveAloneDeleteInfectedOnCreateField;
        
        private FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreateSRT applyModeForLeaveAloneDeleteInfectedOnCreateSRTField;
        
        private bool preserveFileTimesField;
        
        private bool lockPreserveFileTimesField;
        
        private FileScanningOptionsApplyModePreserveFileTimes applyModePreserveFileTimesField;
        
        private bool enableSafeProcessExclusionField;
        
        private bool lockEnableSafeProcessExclusionField;
        
        private FileScanningOptionsApplyModeEnableSafeProcessExclusion applyModeEnableSafeProcessExclusionField;
        
        private bool enableSafeProcessExclusionListField;
        
        private bool lockEnableSafeProcessExclusionListField;
        
        private FileScanningOptionsApplyModeEnableSafeProcessExclusionList applyModeEnableSafeProcessExclusionListField;

        public FileScanningOptions() {
            this.scanOnReadField = true;
            this.lockScanOnReadField = false;
            this.applyModeScanOnReadField = FileScanningOptionsApplyModeScanOnRead.ADMIN;
            this.scanOnExecField = true;
            this.lockScanOnExecField = false;
            this.applyModeScanOnExecField = FileScanningOptionsApplyModeScanOnExec.ADMIN;
            this.scanOnModifyField = true;
            this.lockScanOnModifyField = false;
            this.applyModeScanOnModifyField = FileScanningOptionsApplyModeScanOnModify.ADMIN;
            this.scanFilesOpenForBackupField = true;
            this.lockScanFilesOpenForBackupField = false;
            this.applyModeScanFilesOpenForBackupField = FileScanningOptionsApplyModeScanFilesOpenForBackup.ADMIN;
            this.forLeaveAloneDeleteInfectedOnCreateField = false;
            this.forLeaveAloneDeleteInfectedOnCreateSRTField = false;
            this.lockForLeaveAloneDeleteInfectedOnCreateField = false;
            this.applyModeForLeaveAloneDeleteInfectedOnCreateField = FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreate.ADMIN;
            this.applyModeForLeaveAloneDeleteInfectedOnCreateSRTField = FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreateSRT.ADMIN;
            this.preserveFileTimesField = true;
            this.lockPreserveFileTimesField = false;
            this.applyModePreserveFileTimesField = FileScanningOptionsApplyModePreserveFileTimes.ADMIN;
            this.enableSafeProcessExclusionField = true;
            this.lockEnableSafeProcessExclusionField = false;
            this.applyModeEnableSafeProcessExclusionField = FileScanningOptionsApplyModeEnableSafeProcessExclusion.ADMIN;
            this.enableSafeProcessExclusionListField = false;
            this.lockEnableSafeProcessExclusionListField = false;
            this.applyModeEnableSafeProcessExclusionListField = FileScanningOptionsApplyModeEnableSafeProcessExclusionList.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SafeProcessExclusionList SafeProcessExclusionList {
            get {
                return this.safeProcessExclusionListField;
            }
            set {
                this.safeProcessExclusionListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanOnRead {
            get {
                return this.scanOnReadField;
            }
            set {
                this.scanOnReadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanOnRead {
            get {
                return this.lockScanOnReadField;
            }
            set {
                this.lockScanOnReadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeScanOnRead.ADMIN)]
        public FileScanningOptionsApplyModeScanOnRead ApplyModeScanOnRead {
            get {
                return this.applyModeScanOnReadField;
            }
            set {
                this.applyModeScanOnReadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanOnExec {
            get {
                return this.scanOnExecField;
            }
            set {
                this.scanOnExecField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanOnExec {
            get {
                return this.lockScanOnExecField;
            }
            set {
                this.lockScanOnExecField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeScanOnExec.ADMIN)]
        public FileScanningOptionsApplyModeScanOnExec ApplyModeScanOnExec {
            get {
                return this.applyModeScanOnExecField;
            }
            set {
                this.applyModeScanOnExecField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanOnModify {
            get {
                return this.scanOnModifyField;
            }
            set {
                this.scanOnModifyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanOnModify {
            get {
                return this.lockScanOnModifyField;
            }
            set {
                this.lockScanOnModifyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeScanOnModify.ADMIN)]
        public FileScanningOptionsApplyModeScanOnModify ApplyModeScanOnModify {
            get {
                return this.applyModeScanOnModifyField;
            }
            set {
                this.applyModeScanOnModifyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanFilesOpenForBackup {
            get {
                return this.scanFilesOpenForBackupField;
            }
            set {
                this.scanFilesOpenForBackupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanFilesOpenForBackup {
            get {
                return this.lockScanFilesOpenForBackupField;
            }
            set {
                this.lockScanFilesOpenForBackupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeScanFilesOpenForBackup.ADMIN)]
        public FileScanningOptionsApplyModeScanFilesOpenForBackup ApplyModeScanFilesOpenForBackup {
            get {
                return this.applyModeScanFilesOpenForBackupField;
            }
            set {
                this.applyModeScanFilesOpenForBackupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ForLeaveAloneDeleteInfectedOnCreate {
            get {
                return this.forLeaveAloneDeleteInfectedOnCreateField;
            }
            set {
                this.forLeaveAloneDeleteInfectedOnCreateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ForLeaveAloneDeleteInfectedOnCreateSRT {
            get {
                return this.forLeaveAloneDeleteInfectedOnCreateSRTField;
            }
            set {
                this.forLeaveAloneDeleteInfectedOnCreateSRTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockForLeaveAloneDeleteInfectedOnCreate {
            get {
                return this.lockForLeaveAloneDeleteInfectedOnCreateField;
            }
            set {
                this.lockForLeaveAloneDeleteInfectedOnCreateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreate.ADMIN)]
        public FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreate ApplyModeForLeaveAloneDeleteInfectedOnCreate {
            get {
                return this.applyModeForLeaveAloneDeleteInfectedOnCreateField;
            }
            set {
                this.applyModeForLeaveAloneDeleteInfectedOnCreateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreateSRT.ADMIN)]
        public FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreateSRT ApplyModeForLeaveAloneDeleteInfectedOnCreateSRT {
            get {
                return this.applyModeForLeaveAloneDeleteInfectedOnCreateSRTField;
            }
            set {
                this.applyModeForLeaveAloneDeleteInfectedOnCreateSRTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool PreserveFileTimes {
            get {
                return this.preserveFileTimesField;
            }
            set {
                this.preserveFileTimesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPreserveFileTimes {
            get {
                return this.lockPreserveFileTimesField;
            }
            set {
                this.lockPreserveFileTimesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModePreserveFileTimes.ADMIN)]
        public FileScanningOptionsApplyModePreserveFileTimes ApplyModePreserveFileTimes {
            get {
                return this.applyModePreserveFileTimesField;
            }
            set {
                this.applyModePreserveFileTimesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSafeProcessExclusion {
            get {
                return this.enableSafeProcessExclusionField;
            }
            set {
                this.enableSafeProcessExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSafeProcessExclusion {
            get {
                return this.lockEnableSafeProcessExclusionField;
            }
            set {
                this.lockEnableSafeProcessExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeEnableSafeProcessExclusion.ADMIN)]
        public FileScanningOptionsApplyModeEnableSafeProcessExclusion ApplyModeEnableSafeProcessExclusion {
            get {
                return this.applyModeEnableSafeProcessExclusionField;
            }
            set {
                this.applyModeEnableSafeProcessExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableSafeProcessExclusionList {
            get {
                return this.enableSafeProcessExclusionListField;
            }
            set {
                this.enableSafeProcessExclusionListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSafeProcessExclusionList {
            get {
                return this.lockEnableSafeProcessExclusionListField;
            }
            set {
                this.lockEnableSafeProcessExclusionListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FileScanningOptionsApplyModeEnableSafeProcessExclusionList.ADMIN)]
        public FileScanningOptionsApplyModeEnableSafeProcessExclusionList ApplyModeEnableSafeProcessExclusionList {
            get {
                return this.applyModeEnableSafeProcessExclusionListField;
            }
            set {
                this.applyModeEnableSafeProcessExclusionListField = value;
            }
        }
    }

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class SafeProcessExclusionList : Schema {
    private SafeProcessName[] safeProcessNameField;

    [System.Xml.Serialization.XmlElementAttribute("SafeProcessName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public SafeProcessName[] SafeProcessName {
        get {
            return this.safeProcessNameField;
        }
        set {
            this.safeProcessNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class SafeProcessName : Schema {
    private string fileNameField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string FileName {
        get {
            return this.fileNameField;
        }
        set {
            this.fileNameField = value;
        }
    }
}
}
