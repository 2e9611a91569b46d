namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AutoEnablerOptions : Schema {
        private bool aPEnablerEnabledField;
        
        private bool lockAPEnablerEnabledField;
        
        private AutoEnablerOptionsApplyModeAPEnablerEnabled applyModeAPEnablerEnabledField;
        
        private long aPEnablerIntervalField;
        
        private bool lockAPEnablerIntervalField;
        
        private AutoEnablerOptionsApplyModeAPEnablerInterval applyModeAPEnablerIntervalField;
        
        public AutoEnablerOptions() {
            this.aPEnablerEnabledField = true;
            this.lockAPEnablerEnabledField = false;
            this.applyModeAPEnablerEnabledField = AutoEnablerOptionsApplyModeAPEnablerEnabled.ADMIN;
            this.aPEnablerIntervalField = ((long)(30));
            this.lockAPEnablerIntervalField = false;
            this.applyModeAPEnablerIntervalField = AutoEnablerOptionsApplyModeAPEnablerInterval.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool APEnablerEnabled {
            get {
                return this.aPEnablerEnabledField;
            }
            set {
                this.aPEnablerEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAPEnablerEnabled {
            get {
                return this.lockAPEnablerEnabledField;
            }
            set {
                this.lockAPEnablerEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AutoEnablerOptionsApplyModeAPEnablerEnabled.ADMIN)]
        public AutoEnablerOptionsApplyModeAPEnablerEnabled ApplyModeAPEnablerEnabled {
            get {
                return this.applyModeAPEnablerEnabledField;
            }
            set {
                this.applyModeAPEnablerEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "30")]
        public long APEnablerInterval {
            get {
                return this.aPEnablerIntervalField;
            }
            set {
                this.aPEnablerIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAPEnablerInterval {
            get {
                return this.lockAPEnablerIntervalField;
            }
            set {
                this.lockAPEnablerIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AutoEnablerOptionsApplyModeAPEnablerInterval.ADMIN)]
        public AutoEnablerOptionsApplyModeAPEnablerInterval ApplyModeAPEnablerInterval {
            get {
                return this.applyModeAPEnablerIntervalField;
            }
            set {
                this.applyModeAPEnablerIntervalField = value;
            }
        }
    }
}
