namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HPPNotifications : Schema {
        private bool displayAlertField;
        
        private bool lockDisplayAlertField;
        
        private HPPNotificationsApplyModeDisplayAlert applyModeDisplayAlertField;
        
        private bool promptTerminateProcessField;
        
        private bool lockPromptTerminateProcessField;
        
        private HPPNotificationsApplyModePromptTerminateProcess applyModePromptTerminateProcessField;
        
        private bool promptStopServiceField;
        
        private bool lockPromptStopServiceField;
        
        private HPPNotificationsApplyModePromptStopService applyModePromptStopServiceField;
        
        public HPPNotifications() {
            this.displayAlertField = true;
            this.lockDisplayAlertField = false;
            this.applyModeDisplayAlertField = HPPNotificationsApplyModeDisplayAlert.ADMIN;
            this.promptTerminateProcessField = false;
            this.lockPromptTerminateProcessField = false;
            this.applyModePromptTerminateProcessField = HPPNotificationsApplyModePromptTerminateProcess.ADMIN;
            this.promptStopServiceField = false;
            this.lockPromptStopServiceField = false;
            this.applyModePromptStopServiceField = HPPNotificationsApplyModePromptStopService.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayAlert {
            get {
                return this.displayAlertField;
            }
            set {
                this.displayAlertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisplayAlert {
            get {
                return this.lockDisplayAlertField;
            }
            set {
                this.lockDisplayAlertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPNotificationsApplyModeDisplayAlert.ADMIN)]
        public HPPNotificationsApplyModeDisplayAlert ApplyModeDisplayAlert {
            get {
                return this.applyModeDisplayAlertField;
            }
            set {
                this.applyModeDisplayAlertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool PromptTerminateProcess {
            get {
                return this.promptTerminateProcessField;
            }
            set {
                this.promptTerminateProcessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPromptTerminateProcess {
            get {
                return this.lockPromptTerminateProcessField;
            }
            set {
                this.lockPromptTerminateProcessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPNotificationsApplyModePromptTerminateProcess.ADMIN)]
        public HPPNotificationsApplyModePromptTerminateProcess ApplyModePromptTerminateProcess {
            get {
                return this.applyModePromptTerminateProcessField;
            }
            set {
                this.applyModePromptTerminateProcessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool PromptStopService {
            get {
                return this.promptStopServiceField;
            }
            set {
                this.promptStopServiceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPromptStopService {
            get {
                return this.lockPromptStopServiceField;
            }
            set {
                this.lockPromptStopServiceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HPPNotificationsApplyModePromptStopService.ADMIN)]
        public HPPNotificationsApplyModePromptStopService ApplyModePromptStopService {
            get {
                return this.applyModePromptStopServiceField;
            }
            set {
                this.applyModePromptStopServiceField = value;
            }
        }
    }
}
