namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FloppyOptions : Schema {
        
        private bool scanFloppyBROnAccessField;
        
        private bool lockScanFloppyBROnAccessField;
        
        private FloppyOptionsApplyModeScanFloppyBROnAccess applyModeScanFloppyBROnAccessField;
        
        private FloppyOptionsFloppyBootVirusFoundAction floppyBootVirusFoundActionField;
        
        private bool lockFloppyBootVirusFoundActionField;
        
        private FloppyOptionsApplyModeFloppyBootVirusFoundAction applyModeFloppyBootVirusFoundActionField;
        
        private bool skipShutDownFloppyCheckField;
        
        private bool lockSkipShutDownFloppyCheckField;
        
        private FloppyOptionsApplyModeSkipShutDownFloppyCheck applyModeSkipShutDownFloppyCheckField;
        
        public FloppyOptions() {
            this.scanFloppyBROnAccessField = true;
            this.lockScanFloppyBROnAccessField = true;
            this.applyModeScanFloppyBROnAccessField = FloppyOptionsApplyModeScanFloppyBROnAccess.ADMIN;
            this.floppyBootVirusFoundActionField = FloppyOptionsFloppyBootVirusFoundAction.CLEAN_THREAT;
            this.lockFloppyBootVirusFoundActionField = false;
            this.applyModeFloppyBootVirusFoundActionField = FloppyOptionsApplyModeFloppyBootVirusFoundAction.ADMIN;
            this.skipShutDownFloppyCheckField = false;
            this.lockSkipShutDownFloppyCheckField = false;
            this.applyModeSkipShutDownFloppyCheckField = FloppyOptionsApplyModeSkipShutDownFloppyCheck.ADMIN;
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ScanFloppyBROnAccess {
            get {
                return this.scanFloppyBROnAccessField;
            }
            set {
                this.scanFloppyBROnAccessField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockScanFloppyBROnAccess {
            get {
                return this.lockScanFloppyBROnAccessField;
            }
            set {
                this.lockScanFloppyBROnAccessField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(FloppyOptionsApplyModeScanFloppyBROnAccess.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FloppyOptionsApplyModeScanFloppyBROnAccess ApplyModeScanFloppyBROnAccess {
            get {
                return this.applyModeScanFloppyBROnAccessField;
            }
            set {
                this.applyModeScanFloppyBROnAccessField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(FloppyOptionsFloppyBootVirusFoundAction.CLEAN_THREAT)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FloppyOptionsFloppyBootVirusFoundAction FloppyBootVirusFoundAction {
            get {
                return this.floppyBootVirusFoundActionField;
            }
            set {
                this.floppyBootVirusFoundActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockFloppyBootVirusFoundAction {
            get {
                return this.lockFloppyBootVirusFoundActionField;
            }
            set {
                this.lockFloppyBootVirusFoundActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(FloppyOptionsApplyModeFloppyBootVirusFoundAction.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FloppyOptionsApplyModeFloppyBootVirusFoundAction ApplyModeFloppyBootVirusFoundAction {
            get {
                return this.applyModeFloppyBootVirusFoundActionField;
            }
            set {
                this.applyModeFloppyBootVirusFoundActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SkipShutDownFloppyCheck {
            get {
                return this.skipShutDownFloppyCheckField;
            }
            set {
                this.skipShutDownFloppyCheckField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockSkipShutDownFloppyCheck {
            get {
                return this.lockSkipShutDownFloppyCheckField;
            }
            set {
                this.lockSkipShutDownFloppyCheckField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(FloppyOptionsApplyModeSkipShutDownFloppyCheck.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FloppyOptionsApplyModeSkipShutDownFloppyCheck ApplyModeSkipShutDownFloppyCheck {
            get {
                return this.applyModeSkipShutDownFloppyCheckField;
            }
            set {
                this.applyModeSkipShutDownFloppyCheckField = value;
            }
        }
    }
}
