namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CloudScan : Schema {
        private bool enabledCloudScanField;
        
        private bool lockEnabledCloudScanField;
        
        private CloudScanApplyModeEnabledCloudScan applyModeEnabledCloudScanField;
        
        private int confidenceLevelField;
        
        public CloudScan() {
            this.enabledCloudScanField = true;
            this.lockEnabledCloudScanField = false;
            this.applyModeEnabledCloudScanField = CloudScanApplyModeEnabledCloudScan.ADMIN;
            this.confidenceLevelField = 500;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnabledCloudScan {
            get {
                return this.enabledCloudScanField;
            }
            set {
                this.enabledCloudScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnabledCloudScan {
            get {
                return this.lockEnabledCloudScanField;
            }
            set {
                this.lockEnabledCloudScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CloudScanApplyModeEnabledCloudScan.ADMIN)]
        public CloudScanApplyModeEnabledCloudScan ApplyModeEnabledCloudScan {
            get {
                return this.applyModeEnabledCloudScanField;
            }
            set {
                this.applyModeEnabledCloudScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(500)]
        public int ConfidenceLevel {
            get {
                return this.confidenceLevelField;
            }
            set {
                this.confidenceLevelField = value;
            }
        }
    }
}
