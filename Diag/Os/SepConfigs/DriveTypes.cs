namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DriveTypes : Schema {
        
        private bool networkField;
        
        private bool lockNetworkField;
        
        private DriveTypesApplyModeNetwork applyModeNetworkField;
        
        private bool onlyWhenFilesExecutedField;
        
        private bool lockOnlyWhenFilesExecutedField;
        
        private DriveTypesApplyModeOnlyWhenFilesExecuted applyModeOnlyWhenFilesExecutedField;
        
        private bool floppyField;
        
        private bool lockFloppyField;
        
        private DriveTypesApplyModeFloppy applyModeFloppyField;
        
        private bool cDRomField;
        
        private bool lockCDRomField;
        
        private DriveTypesApplyModeCDRom applyModeCDRomField;
        
        public DriveTypes() {
            this.networkField = true;
            this.lockNetworkField = false;
            this.applyModeNetworkField = DriveTypesApplyModeNetwork.ADMIN;
            this.onlyWhenFilesExecutedField = true;
            this.lockOnlyWhenFilesExecutedField = false;
            this.applyModeOnlyWhenFilesExecutedField = DriveTypesApplyModeOnlyWhenFilesExecuted.ADMIN;
            this.floppyField = true;
            this.lockFloppyField = true;
            this.applyModeFloppyField = DriveTypesApplyModeFloppy.ADMIN;
            this.cDRomField = true;
            this.lockCDRomField = true;
            this.applyModeCDRomField = DriveTypesApplyModeCDRom.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Network {
            get {
                return this.networkField;
            }
            set {
                this.networkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNetwork {
            get {
                return this.lockNetworkField;
            }
            set {
                this.lockNetworkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DriveTypesApplyModeNetwork.ADMIN)]
        public DriveTypesApplyModeNetwork ApplyModeNetwork {
            get {
                return this.applyModeNetworkField;
            }
            set {
                this.applyModeNetworkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool OnlyWhenFilesExecuted {
            get {
                return this.onlyWhenFilesExecutedField;
            }
            set {
                this.onlyWhenFilesExecutedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockOnlyWhenFilesExecuted {
            get {
                return this.lockOnlyWhenFilesExecutedField;
            }
            set {
                this.lockOnlyWhenFilesExecutedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DriveTypesApplyModeOnlyWhenFilesExecuted.ADMIN)]
        public DriveTypesApplyModeOnlyWhenFilesExecuted ApplyModeOnlyWhenFilesExecuted {
            get {
                return this.applyModeOnlyWhenFilesExecutedField;
            }
            set {
                this.applyModeOnlyWhenFilesExecutedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Floppy {
            get {
                return this.floppyField;
            }
            set {
                this.floppyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockFloppy {
            get {
                return this.lockFloppyField;
            }
            set {
                this.lockFloppyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DriveTypesApplyModeFloppy.ADMIN)]
        public DriveTypesApplyModeFloppy ApplyModeFloppy {
            get {
                return this.applyModeFloppyField;
            }
            set {
                this.applyModeFloppyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool CDRom {
            get {
                return this.cDRomField;
            }
            set {
                this.cDRomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockCDRom {
            get {
                return this.lockCDRomField;
            }
            set {
                this.lockCDRomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DriveTypesApplyModeCDRom.ADMIN)]
        public DriveTypesApplyModeCDRom ApplyModeCDRom {
            get {
                return this.applyModeCDRomField;
            }
            set {
                this.applyModeCDRomField = value;
            }
        }
    }
}
