namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScanLess : Schema {
        private bool enabledScanlessField;
        
        private bool lockEnabledScanlessField;
        
        private ScanLessApplyModeEnabledScanless applyModeEnabledScanlessField;
        
        private ScanLessTrustedSign trustedSignField;
        
        public ScanLess() {
            this.enabledScanlessField = true;
            this.lockEnabledScanlessField = false;
            this.applyModeEnabledScanlessField = ScanLessApplyModeEnabledScanless.ADMIN;
            this.trustedSignField = ScanLessTrustedSign.ALVOVIO_TRUSTED_ONLY;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnabledScanless {
            get {
                return this.enabledScanlessField;
            }
            set {
                this.enabledScanlessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnabledScanless {
            get {
                return this.lockEnabledScanlessField;
            }
            set {
                this.lockEnabledScanlessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanLessApplyModeEnabledScanless.ADMIN)]
        public ScanLessApplyModeEnabledScanless ApplyModeEnabledScanless {
            get {
                return this.applyModeEnabledScanlessField;
            }
            set {
                this.applyModeEnabledScanlessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanLessTrustedSign.ALVOVIO_TRUSTED_ONLY)]
        public ScanLessTrustedSign TrustedSign {
            get {
                return this.trustedSignField;
            }
            set {
                this.trustedSignField = value;
            }
        }
    }
}
