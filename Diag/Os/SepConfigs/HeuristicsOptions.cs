namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HeuristicsOptions : Schema {
        
        private bool enableBloodhoundField;
        
        private bool lockEnableBloodhoundField;
        
        private HeuristicsOptionsApplyModeEnableBloodhound applyModeEnableBloodhoundField;
        
        private HeuristicsOptionsBloodhoundLevel bloodhoundLevelField;
        
        private bool lockBloodhoundLevelField;
        
        private HeuristicsOptionsApplyModeBloodhoundLevel applyModeBloodhoundLevelField;
        
        public HeuristicsOptions() {
            this.enableBloodhoundField = true;
            this.lockEnableBloodhoundField = false;
            this.applyModeEnableBloodhoundField = HeuristicsOptionsApplyModeEnableBloodhound.ADMIN;
            this.bloodhoundLevelField = HeuristicsOptionsBloodhoundLevel.DEFAULT;
            this.lockBloodhoundLevelField = false;
            this.applyModeBloodhoundLevelField = HeuristicsOptionsApplyModeBloodhoundLevel.ADMIN;
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableBloodhound {
            get {
                return this.enableBloodhoundField;
            }
            set {
                this.enableBloodhoundField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockEnableBloodhound {
            get {
                return this.lockEnableBloodhoundField;
            }
            set {
                this.lockEnableBloodhoundField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HeuristicsOptionsApplyModeEnableBloodhound.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HeuristicsOptionsApplyModeEnableBloodhound ApplyModeEnableBloodhound {
            get {
                return this.applyModeEnableBloodhoundField;
            }
            set {
                this.applyModeEnableBloodhoundField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HeuristicsOptionsBloodhoundLevel.DEFAULT)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HeuristicsOptionsBloodhoundLevel BloodhoundLevel {
            get {
                return this.bloodhoundLevelField;
            }
            set {
                this.bloodhoundLevelField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockBloodhoundLevel {
            get {
                return this.lockBloodhoundLevelField;
            }
            set {
                this.lockBloodhoundLevelField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HeuristicsOptionsApplyModeBloodhoundLevel.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HeuristicsOptionsApplyModeBloodhoundLevel ApplyModeBloodhoundLevel {
            get {
                return this.applyModeBloodhoundLevelField;
            }
            set {
                this.applyModeBloodhoundLevelField = value;
            }
        }
    }
}
