namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class VirusLikeActivityOptions : Schema {
        
        private VirusLikeActivityOptionsLowLevelFormatOfHardDiskAction lowLevelFormatOfHardDiskActionField;
        
        private VirusLikeActivityOptionsWriteToHardDiskBootRecordsAction writeToHardDiskBootRecordsActionField;
        
        private VirusLikeActivityOptionsWriteToFloppyDiskBootRecordsAction writeToFloppyDiskBootRecordsActionField;
        
        private bool lockLowLevelFormatOfHardDiskActionField;
        
        private VirusLikeActivityOptionsApplyModeLowLevelFormatOfHardDiskAction applyModeLowLevelFormatOfHardDiskActionField;
        
        private bool lockWriteToHardDiskBootRecordsActionField;
        
        private VirusLikeActivityOptionsApplyModeWriteToHardDiskBootRecordsAction applyModeWriteToHardDiskBootRecordsActionField;
        
        private bool lockWriteToFloppyDiskBootRecordsActionField;
        
        private VirusLikeActivityOptionsApplyModeWriteToFloppyDiskBootRecordsAction applyModeWriteToFloppyDiskBootRecordsActionField;
        
        private bool removeAlertField;
        
        private bool lockRemoveAlertField;
        
        private VirusLikeActivityOptionsApplyModeRemoveAlert applyModeRemoveAlertField;
        
        private long removeAlertSecondsField;
        
        private bool lockRemoveAlertSecondsField;
        
        private VirusLikeActivityOptionsApplyModeRemoveAlertSeconds applyModeRemoveAlertSecondsField;
        
        public VirusLikeActivityOptions() {
            this.lowLevelFormatOfHardDiskActionField = VirusLikeActivityOptionsLowLevelFormatOfHardDiskAction.ALLOW;
            this.writeToHardDiskBootRecordsActionField = VirusLikeActivityOptionsWriteToHardDiskBootRecordsAction.ALLOW;
            this.writeToFloppyDiskBootRecordsActionField = VirusLikeActivityOptionsWriteToFloppyDiskBootRecordsAction.ALLOW;
            this.lockLowLevelFormatOfHardDiskActionField = false;
            this.applyModeLowLevelFormatOfHardDiskActionField = VirusLikeActivityOptionsApplyModeLowLevelFormatOfHardDiskAction.ADMIN;
            this.lockWriteToHardDiskBootRecordsActionField = false;
            this.applyModeWriteToHardDiskBootRecordsActionField = VirusLikeActivityOptionsApplyModeWriteToHardDiskBootRecordsAction.ADMIN;
            this.lockWriteToFloppyDiskBootRecordsActionField = false;
            this.applyModeWriteToFloppyDiskBootRecordsActionField = VirusLikeActivityOptionsApplyModeWriteToFloppyDiskBootRecordsAction.ADMIN;
            this.removeAlertField = false;
            this.lockRemoveAlertField = false;
            this.applyModeRemoveAlertField = VirusLikeActivityOptionsApplyModeRemoveAlert.ADMIN;
            this.removeAlertSecondsField = 0;
            this.lockRemoveAlertSecondsField = false;
            this.applyModeRemoveAlertSecondsField = VirusLikeActivityOptionsApplyModeRemoveAlertSeconds.ADMIN;
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsLowLevelFormatOfHardDiskAction.ALLOW)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsLowLevelFormatOfHardDiskAction LowLevelFormatOfHardDiskAction {
            get {
                return this.lowLevelFormatOfHardDiskActionField;
            }
            set {
                this.lowLevelFormatOfHardDiskActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsWriteToHardDiskBootRecordsAction.ALLOW)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsWriteToHardDiskBootRecordsAction WriteToHardDiskBootRecordsAction {
            get {
                return this.writeToHardDiskBootRecordsActionField;
            }
            set {
                this.writeToHardDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsWriteToFloppyDiskBootRecordsAction.ALLOW)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsWriteToFloppyDiskBootRecordsAction WriteToFloppyDiskBootRecordsAction {
            get {
                return this.writeToFloppyDiskBootRecordsActionField;
            }
            set {
                this.writeToFloppyDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockLowLevelFormatOfHardDiskAction {
            get {
                return this.lockLowLevelFormatOfHardDiskActionField;
            }
            set {
                this.lockLowLevelFormatOfHardDiskActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsApplyModeLowLevelFormatOfHardDiskAction.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsApplyModeLowLevelFormatOfHardDiskAction ApplyModeLowLevelFormatOfHardDiskAction {
            get {
                return this.applyModeLowLevelFormatOfHardDiskActionField;
            }
            set {
                this.applyModeLowLevelFormatOfHardDiskActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockWriteToHardDiskBootRecordsAction {
            get {
                return this.lockWriteToHardDiskBootRecordsActionField;
            }
            set {
                this.lockWriteToHardDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsApplyModeWriteToHardDiskBootRecordsAction.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsApplyModeWriteToHardDiskBootRecordsAction ApplyModeWriteToHardDiskBootRecordsAction {
            get {
                return this.applyModeWriteToHardDiskBootRecordsActionField;
            }
            set {
                this.applyModeWriteToHardDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockWriteToFloppyDiskBootRecordsAction {
            get {
                return this.lockWriteToFloppyDiskBootRecordsActionField;
            }
            set {
                this.lockWriteToFloppyDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsApplyModeWriteToFloppyDiskBootRecordsAction.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsApplyModeWriteToFloppyDiskBootRecordsAction ApplyModeWriteToFloppyDiskBootRecordsAction {
            get {
                return this.applyModeWriteToFloppyDiskBootRecordsActionField;
            }
            set {
                this.applyModeWriteToFloppyDiskBootRecordsActionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RemoveAlert {
            get {
                return this.removeAlertField;
            }
            set {
                this.removeAlertField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockRemoveAlert {
            get {
                return this.lockRemoveAlertField;
            }
            set {
                this.lockRemoveAlertField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsApplyModeRemoveAlert.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsApplyModeRemoveAlert ApplyModeRemoveAlert {
            get {
                return this.applyModeRemoveAlertField;
            }
            set {
                this.applyModeRemoveAlertField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long RemoveAlertSeconds {
            get {
                return this.removeAlertSecondsField;
            }
            set {
                this.removeAlertSecondsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockRemoveAlertSeconds {
            get {
                return this.lockRemoveAlertSecondsField;
            }
            set {
                this.lockRemoveAlertSecondsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VirusLikeActivityOptionsApplyModeRemoveAlertSeconds.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VirusLikeActivityOptionsApplyModeRemoveAlertSeconds ApplyModeRemoveAlertSeconds {
            get {
                return this.applyModeRemoveAlertSecondsField;
            }
            set {
                this.applyModeRemoveAlertSecondsField = value;
            }
        }
    }
}
