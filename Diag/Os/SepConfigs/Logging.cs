namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Logging : Schema {
        private bool lockedField;
        private LoggingApplyMode applyModeField;
        private bool logSuspiciousField;
        public Logging() {
            this.lockedField = false;
            this.applyModeField = LoggingApplyMode.ADMIN;
            this.logSuspiciousField = false;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LoggingApplyMode.ADMIN)]
        public LoggingApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LogSuspicious {
            get {
                return this.logSuspiciousField;
            }
            set {
                this.logSuspiciousField = value;
            }
        }
    }
}
