namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HPPPolicy : Schema {
        private ScanSchedule scanScheduleField;
        private COEngine[] cOEngineField;
        private HPPNotifications[] hPPNotificationsField;
        private BASHPolicy bASHPolicyField;
        private string nameField;
        private HPPPolicyCommercialKeyloggerAction commercialKeyloggerActionField;
        private bool lockCommercialKeyloggerActionField;
        private HPPPolicyApplyModeCommercialKeyloggerAction applyModeCommercialKeyloggerActionField;
        private HPPPolicyCommercialRemoteControlAppAction commercialRemoteControlAppActionField;
        private bool lockCommercialRemoteControlAppActionField;
        private HPPPolicyApplyModeCommercialRemoteControlAppAction applyModeCommercialRemoteControlAppActionField;
        
        public HPPPolicy() {
            this.lockCommercialKeyloggerActionField = false;
            this.applyModeCommercialKeyloggerActionField = HPPPolicyApplyModeCommercialKeyloggerAction.ADMIN;
            this.lockCommercialRemoteControlAppActionField = false;
            this.applyModeCommercialRemoteControlAppActionField = HPPPolicyApplyModeCommercialRemoteControlAppAction.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanSchedule ScanSchedule {
            get {
                return this.scanScheduleField;
            }
            set {
                this.scanScheduleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("COEngine", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public COEngine[] COEngine {
            get {
                return this.cOEngineField;
            }
            set {
                this.cOEngineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("HPPNotifications", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPNotifications[] HPPNotifications {
            get {
                return this.hPPNotificationsField;
            }
            set {
                this.hPPNotificationsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BASHPolicy BASHPolicy {
            get {
                return this.bASHPolicyField;
            }
            set {
                this.bASHPolicyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HPPPolicyCommercialKeyloggerAction CommercialKeyloggerAction {
            get {
                return this.commercialKeyloggerActionField;
            }
            set {
                this.commercialKeyloggerActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockCommercialKeyloggerAction {
            get {
                return this.lockCommercialKeyloggerActionField;
            }
            set {
                this.lockCommercialKeyloggerActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPPolicyApplyModeCommercialKeyloggerAction.ADMIN)]
        public HPPPolicyApplyModeCommercialKeyloggerAction ApplyModeCommercialKeyloggerAction {
            get {
                return this.applyModeCommercialKeyloggerActionField;
            }
            set {
                this.applyModeCommercialKeyloggerActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HPPPolicyCommercialRemoteControlAppAction CommercialRemoteControlAppAction {
            get {
                return this.commercialRemoteControlAppActionField;
            }
            set {
                this.commercialRemoteControlAppActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockCommercialRemoteControlAppAction {
            get {
                return this.lockCommercialRemoteControlAppActionField;
            }
            set {
                this.lockCommercialRemoteControlAppActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPPolicyApplyModeCommercialRemoteControlAppAction.ADMIN)]
        public HPPPolicyApplyModeCommercialRemoteControlAppAction ApplyModeCommercialRemoteControlAppAction {
            get {
                return this.applyModeCommercialRemoteControlAppActionField;
            }
            set {
                this.applyModeCommercialRemoteControlAppActionField = value;
            }
        }
    }
}
