namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BASHPolicy : Schema {
        private BASHConfidenceSettings bASHConfidenceSettingsField;
        
        private HPPNotifications hPPNotificationsField;
        
        private BASHSystemChanges bASHSystemChangesField;
        
        private BASHBPESettings bASHBPESettingsField;
        
        private BASHNetworkSettings bASHNetworkSettingsField;
        
        private bool enabledField;
        
        private bool enableCIEField;
        
        private bool lockedField;
        
        private BASHPolicyApplyModeEnabled applyModeEnabledField;
        
        public BASHPolicy() {
            this.enabledField = true;
            this.enableCIEField = false;
            this.lockedField = false;
            this.applyModeEnabledField = BASHPolicyApplyModeEnabled.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHConfidenceSettings BASHConfidenceSettings {
            get {
                return this.bASHConfidenceSettingsField;
            }
            set {
                this.bASHConfidenceSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPNotifications HPPNotifications {
            get {
                return this.hPPNotificationsField;
            }
            set {
                this.hPPNotificationsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHSystemChanges BASHSystemChanges {
            get {
                return this.bASHSystemChangesField;
            }
            set {
                this.bASHSystemChangesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHBPESettings BASHBPESettings {
            get {
                return this.bASHBPESettingsField;
            }
            set {
                this.bASHBPESettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHNetworkSettings BASHNetworkSettings {
            get {
                return this.bASHNetworkSettingsField;
            }
            set {
                this.bASHNetworkSettingsField = value;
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
        public bool EnableCIE {
            get {
                return this.enableCIEField;
            }
            set {
                this.enableCIEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(BASHPolicyApplyModeEnabled.ADMIN)]
        public BASHPolicyApplyModeEnabled ApplyModeEnabled {
            get {
                return this.applyModeEnabledField;
            }
            set {
                this.applyModeEnabledField = value;
            }
        }
    }
}
