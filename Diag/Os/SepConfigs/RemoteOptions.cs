namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RemoteOptions : Schema {
        private DelayOptions delayOptionsField;
        
        private bool displayProgressField;
        
        private bool displayProgressOnThreatField;
        
        private bool displayProgressOnMediumHighThreatsField;
        
        private bool closeScanOnFinishField;
        
        private bool allowUserStopField;
        
        private bool allowUserDelayField;
        
        public RemoteOptions() {
            this.displayProgressField = true;
            this.displayProgressOnThreatField = true;
            this.displayProgressOnMediumHighThreatsField = true;
            this.closeScanOnFinishField = true;
            this.allowUserStopField = true;
            this.allowUserDelayField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DelayOptions DelayOptions {
            get {
                return this.delayOptionsField;
            }
            set {
                this.delayOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayProgress {
            get {
                return this.displayProgressField;
            }
            set {
                this.displayProgressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayProgressOnThreat {
            get {
                return this.displayProgressOnThreatField;
            }
            set {
                this.displayProgressOnThreatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayProgressOnMediumHighThreats {
            get {
                return this.displayProgressOnMediumHighThreatsField;
            }
            set {
                this.displayProgressOnMediumHighThreatsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool CloseScanOnFinish {
            get {
                return this.closeScanOnFinishField;
            }
            set {
                this.closeScanOnFinishField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowUserStop {
            get {
                return this.allowUserStopField;
            }
            set {
                this.allowUserStopField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowUserDelay {
            get {
                return this.allowUserDelayField;
            }
            set {
                this.allowUserDelayField = value;
            }
        }
    }
}
