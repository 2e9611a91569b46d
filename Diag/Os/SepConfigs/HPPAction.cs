namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HPPAction : Schema {
        private bool lockFirstActionField;
        private HPPActionApplyModeFirstAction applyModeFirstActionField;
        private HPPActionFirstAction firstActionField;
        public HPPAction() {
            this.lockFirstActionField = true;
            this.applyModeFirstActionField = HPPActionApplyModeFirstAction.ADMIN;
            this.firstActionField = HPPActionFirstAction.LEAVE_ALONE;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockFirstAction {
            get {
                return this.lockFirstActionField;
            }
            set {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPActionApplyModeFirstAction.ADMIN)]
        public HPPActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPActionFirstAction.LEAVE_ALONE)]
        public HPPActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }
    }
}
