namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacAVScanSettings : Schema {
        
        private Description descriptionField;
        
        private Schedule scheduleField;
        
        private Items itemsField;
        
        private ThrottleScan throttleScanField;
        
        private MacScanNotification macScanNotificationField;
        
        private string scanIDField;
        
        private MacAVScanSettingsScanSelection scanSelectionField;
        
        private bool hardDrivesField;
        
        private bool removableDrivesField;
        
        private bool idleTimeScanField;
        
        public MacAVScanSettings() {
            this.scanSelectionField = MacAVScanSettingsScanSelection.DRIVES;
            this.hardDrivesField = true;
            this.removableDrivesField = true;
            this.idleTimeScanField = true;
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
        public ThrottleScan ThrottleScan {
            get {
                return this.throttleScanField;
            }
            set {
                this.throttleScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacScanNotification MacScanNotification {
            get {
                return this.macScanNotificationField;
            }
            set {
                this.macScanNotificationField = value;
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
        [System.ComponentModel.DefaultValueAttribute(MacAVScanSettingsScanSelection.DRIVES)]
        public MacAVScanSettingsScanSelection ScanSelection {
            get {
                return this.scanSelectionField;
            }
            set {
                this.scanSelectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool HardDrives {
            get {
                return this.hardDrivesField;
            }
            set {
                this.hardDrivesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool RemovableDrives {
            get {
                return this.removableDrivesField;
            }
            set {
                this.removableDrivesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool IdleTimeScan {
            get {
                return this.idleTimeScanField;
            }
            set {
                this.idleTimeScanField = value;
            }
        }
    }
}
