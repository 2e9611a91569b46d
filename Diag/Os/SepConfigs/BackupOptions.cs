namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BackupOptions : Schema {
        private bool backupFileBeforeRepairField;
        
        private bool lockBackupFileBeforeRepairField;
        
        private BackupOptionsApplyModeBackupFileBeforeRepair applyModeBackupFileBeforeRepairField;
        
        public BackupOptions() {
            this.backupFileBeforeRepairField = true;
            this.lockBackupFileBeforeRepairField = false;
            this.applyModeBackupFileBeforeRepairField = BackupOptionsApplyModeBackupFileBeforeRepair.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool BackupFileBeforeRepair {
            get {
                return this.backupFileBeforeRepairField;
            }
            set {
                this.backupFileBeforeRepairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockBackupFileBeforeRepair {
            get {
                return this.lockBackupFileBeforeRepairField;
            }
            set {
                this.lockBackupFileBeforeRepairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BackupOptionsApplyModeBackupFileBeforeRepair.ADMIN)]
        public BackupOptionsApplyModeBackupFileBeforeRepair ApplyModeBackupFileBeforeRepair {
            get {
                return this.applyModeBackupFileBeforeRepairField;
            }
            set {
                this.applyModeBackupFileBeforeRepairField = value;
            }
        }
    }
}
