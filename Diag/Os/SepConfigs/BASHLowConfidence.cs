namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BASHLowConfidence : Schema {
        private BASHLowConfidenceLowConfidenceAction lowConfidenceActionField;
        private bool lockLowConfidenceActionField;
        private BASHLowConfidenceApplyModeLowConfidenceAction applyModeLowConfidenceActionField;
        private bool enableAggressiveModeField;
        private bool lockEnableAggressiveModeField;
        private BASHLowConfidenceApplyModeAggressiveMode applyModeAggressiveModeField;
        public BASHLowConfidence() {
            this.lowConfidenceActionField = BASHLowConfidenceLowConfidenceAction.LOG;
            this.lockLowConfidenceActionField = false;
            this.applyModeLowConfidenceActionField = BASHLowConfidenceApplyModeLowConfidenceAction.ADMIN;
            this.enableAggressiveModeField = false;
            this.lockEnableAggressiveModeField = false;
            this.applyModeAggressiveModeField = BASHLowConfidenceApplyModeAggressiveMode.ADMIN;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHLowConfidenceLowConfidenceAction.LOG)]
        public BASHLowConfidenceLowConfidenceAction LowConfidenceAction {
            get {
                return this.lowConfidenceActionField;
            }
            set {
                this.lowConfidenceActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockLowConfidenceAction {
            get {
                return this.lockLowConfidenceActionField;
            }
            set {
                this.lockLowConfidenceActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHLowConfidenceApplyModeLowConfidenceAction.ADMIN)]
        public BASHLowConfidenceApplyModeLowConfidenceAction ApplyModeLowConfidenceAction {
            get {
                return this.applyModeLowConfidenceActionField;
            }
            set {
                this.applyModeLowConfidenceActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableAggressiveMode {
            get {
                return this.enableAggressiveModeField;
            }
            set {
                this.enableAggressiveModeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableAggressiveMode {
            get {
                return this.lockEnableAggressiveModeField;
            }
            set {
                this.lockEnableAggressiveModeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHLowConfidenceApplyModeAggressiveMode.ADMIN)]
        public BASHLowConfidenceApplyModeAggressiveMode ApplyModeAggressiveMode {
            get {
                return this.applyModeAggressiveModeField;
            }
            set {
                this.applyModeAggressiveModeField = value;
            }
        }
    }
}
