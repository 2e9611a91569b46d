namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BASHHighConfidence : Schema {
        private BASHHighConfidenceHighConfidenceAction highConfidenceActionField;
        private bool lockHighConfidenceActionField;
        private BASHHighConfidenceApplyModeHighConfidenceAction applyModeHighConfidenceActionField;
        public BASHHighConfidence() {
            this.highConfidenceActionField = BASHHighConfidenceHighConfidenceAction.QUARANTINE;
            this.lockHighConfidenceActionField = false;
            this.applyModeHighConfidenceActionField = BASHHighConfidenceApplyModeHighConfidenceAction.ADMIN;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHHighConfidenceHighConfidenceAction.QUARANTINE)]
        public BASHHighConfidenceHighConfidenceAction HighConfidenceAction {
            get {
                return this.highConfidenceActionField;
            }
            set {
                this.highConfidenceActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockHighConfidenceAction {
            get {
                return this.lockHighConfidenceActionField;
            }
            set {
                this.lockHighConfidenceActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHHighConfidenceApplyModeHighConfidenceAction.ADMIN)]
        public BASHHighConfidenceApplyModeHighConfidenceAction ApplyModeHighConfidenceAction {
            get {
                return this.applyModeHighConfidenceActionField;
            }
            set {
                this.applyModeHighConfidenceActionField = value;
            }
        }
    }
}
