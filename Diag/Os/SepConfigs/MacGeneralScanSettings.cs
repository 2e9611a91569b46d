namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacGeneralScanSettings : Schema {
        
        private CompressedFiles compressedFilesField;
        
        private APActions aPActionsField;
        
        private bool allowScanSnoozeField;
        
        private bool allowScanCancelField;
        
        private bool autoRepairInfectedFilesField;
        
        private bool quarantineUnrepairableFilesField;
        
        private MacGeneralScanSettingsScanResultsDisplay scanResultsDisplayField;
        
        public MacGeneralScanSettings() {
            this.allowScanSnoozeField = true;
            this.allowScanCancelField = true;
            this.autoRepairInfectedFilesField = true;
            this.quarantineUnrepairableFilesField = true;
            this.scanResultsDisplayField = MacGeneralScanSettingsScanResultsDisplay.SHOW_ONLY_WHEN_INFECTED_FILES_FOUND;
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
        public APActions APActions {
            get {
                return this.aPActionsField;
            }
            set {
                this.aPActionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowScanSnooze {
            get {
                return this.allowScanSnoozeField;
            }
            set {
                this.allowScanSnoozeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowScanCancel {
            get {
                return this.allowScanCancelField;
            }
            set {
                this.allowScanCancelField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacGeneralScanSettingsScanResultsDisplay.SHOW_ONLY_WHEN_INFECTED_FILES_FOUND)]
        public MacGeneralScanSettingsScanResultsDisplay ScanResultsDisplay {
            get {
                return this.scanResultsDisplayField;
            }
            set {
                this.scanResultsDisplayField = value;
            }
        }
    }
}
