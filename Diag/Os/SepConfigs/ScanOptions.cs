namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScanOptions : Schema {
        
        private ScanLess scanLessField;
        
        private bool blockSecurityRisksField;
        
        private bool lockBlockSecurityRisksField;
        
        private ScanOptionsApplyModeBlockSecurityRisks applyModeBlockSecurityRisksField;
        
        private ScanOptionsScanForSecurityRisks scanForSecurityRisksField;
        
        private bool lockScanForSecurityRisksField;
        
        private ScanOptionsApplyModeScanForSecurityRisks applyModeScanForSecurityRisksField;
        
        private bool autoRepairInfectedFilesField;
        
        private bool quarantineUnrepairableFilesField;
        
        public ScanOptions() {
            this.blockSecurityRisksField = true;
            this.lockBlockSecurityRisksField = true;
            this.applyModeBlockSecurityRisksField = ScanOptionsApplyModeBlockSecurityRisks.ADMIN;
            this.scanForSecurityRisksField = ScanOptionsScanForSecurityRisks.VIRAL_HEURISTIC;
            this.lockScanForSecurityRisksField = false;
            this.applyModeScanForSecurityRisksField = ScanOptionsApplyModeScanForSecurityRisks.ADMIN;
            this.autoRepairInfectedFilesField = true;
            this.quarantineUnrepairableFilesField = true;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool BlockSecurityRisks {
            get {
                return this.blockSecurityRisksField;
            }
            set {
                this.blockSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockBlockSecurityRisks {
            get {
                return this.lockBlockSecurityRisksField;
            }
            set {
                this.lockBlockSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanOptionsApplyModeBlockSecurityRisks.ADMIN)]
        public ScanOptionsApplyModeBlockSecurityRisks ApplyModeBlockSecurityRisks {
            get {
                return this.applyModeBlockSecurityRisksField;
            }
            set {
                this.applyModeBlockSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanOptionsScanForSecurityRisks.VIRAL_HEURISTIC)]
        public ScanOptionsScanForSecurityRisks ScanForSecurityRisks {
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
        [System.ComponentModel.DefaultValueAttribute(ScanOptionsApplyModeScanForSecurityRisks.ADMIN)]
        public ScanOptionsApplyModeScanForSecurityRisks ApplyModeScanForSecurityRisks {
            get {
                return this.applyModeScanForSecurityRisksField;
            }
            set {
                this.applyModeScanForSecurityRisksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AutoRepairInfectedFiles {
            get {
                return this.autoRepairInfectedFilesField;
            }
            set {
                this.autoRepairInfectedFilesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool QuarantineUnrepairableFiles {
            get {
                return this.quarantineUnrepairableFilesField;
            }
            set {
                this.quarantineUnrepairableFilesField = value;
            }
        }
    }
}
