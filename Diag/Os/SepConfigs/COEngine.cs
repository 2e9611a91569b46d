namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class COEngine : Schema {
        private Logging loggingField;
        private HPPAction hPPActionField;
        private bool enabledField;
        private bool lockEnabledField;
        private COEngineApplyModeEnabled applyModeEnabledField;
        private long heuristicDetectionCategoryField;
        private bool heuristicDetectionCategoryFieldSpecified;
        private bool useAlvovioDefaultsField;
        private bool lockUseAlvovioDefaultsField;
        private COEngineApplyModeUseAlvovioDefaults applyModeUseAlvovioDefaultsField;
        private int sensitivityField;
        private bool lockSensitivityField;
        private COEngineApplyModeSensitivity applyModeSensitivityField;
        public COEngine() {
            this.enabledField = true;
            this.lockEnabledField = false;
            this.applyModeEnabledField = COEngineApplyModeEnabled.ADMIN;
            this.useAlvovioDefaultsField = true;
            this.lockUseAlvovioDefaultsField = false;
            this.applyModeUseAlvovioDefaultsField = COEngineApplyModeUseAlvovioDefaults.ADMIN;
            this.sensitivityField = ((int)(50));
            this.lockSensitivityField = false;
            this.applyModeSensitivityField = COEngineApplyModeSensitivity.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Logging Logging {
            get {
                return this.loggingField;
            }
            set {
                this.loggingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPAction HPPAction {
            get {
                return this.hPPActionField;
            }
            set {
                this.hPPActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnabled {
            get {
                return this.lockEnabledField;
            }
            set {
                this.lockEnabledField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(COEngineApplyModeEnabled.ADMIN)]
        public COEngineApplyModeEnabled ApplyModeEnabled {
            get {
                return this.applyModeEnabledField;
            }
            set {
                this.applyModeEnabledField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long HeuristicDetectionCategory {
            get {
                return this.heuristicDetectionCategoryField;
            }
            set {
                this.heuristicDetectionCategoryField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HeuristicDetectionCategorySpecified {
            get {
                return this.heuristicDetectionCategoryFieldSpecified;
            }
            set {
                this.heuristicDetectionCategoryFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool UseAlvovioDefaults {
            get {
                return this.useAlvovioDefaultsField;
            }
            set {
                this.useAlvovioDefaultsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockUseAlvovioDefaults {
            get {
                return this.lockUseAlvovioDefaultsField;
            }
            set {
                this.lockUseAlvovioDefaultsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(COEngineApplyModeUseAlvovioDefaults.ADMIN)]
        public COEngineApplyModeUseAlvovioDefaults ApplyModeUseAlvovioDefaults {
            get {
                return this.applyModeUseAlvovioDefaultsField;
            }
            set {
                this.applyModeUseAlvovioDefaultsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((int)(50)))]
        public int Sensitivity {
            get {
                return this.sensitivityField;
            }
            set {
                this.sensitivityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSensitivity {
            get {
                return this.lockSensitivityField;
            }
            set {
                this.lockSensitivityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(COEngineApplyModeSensitivity.ADMIN)]
        public COEngineApplyModeSensitivity ApplyModeSensitivity {
            get {
                return this.applyModeSensitivityField;
            }
            set {
                this.applyModeSensitivityField = value;
            }
        }
    }
}
