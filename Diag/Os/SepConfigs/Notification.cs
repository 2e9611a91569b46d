namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Notification : Schema {
        private MessageText messageTextField;
        
        private bool displayMessageField;
        
        private bool lockDisplayMessageField;
        
        private NotificationApplyModeDisplayMessage applyModeDisplayMessageField;
        
        private bool terminateProcessField;
        
        private bool stopServicesField;
        
        public Notification() {
            this.displayMessageField = true;
            this.lockDisplayMessageField = true;
            this.applyModeDisplayMessageField = NotificationApplyModeDisplayMessage.ADMIN;
            this.terminateProcessField = false;
            this.stopServicesField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MessageText MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayMessage {
            get {
                return this.displayMessageField;
            }
            set {
                this.displayMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockDisplayMessage {
            get {
                return this.lockDisplayMessageField;
            }
            set {
                this.lockDisplayMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NotificationApplyModeDisplayMessage.ADMIN)]
        public NotificationApplyModeDisplayMessage ApplyModeDisplayMessage {
            get {
                return this.applyModeDisplayMessageField;
            }
            set {
                this.applyModeDisplayMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool TerminateProcess {
            get {
                return this.terminateProcessField;
            }
            set {
                this.terminateProcessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool StopServices {
            get {
                return this.stopServicesField;
            }
            set {
                this.stopServicesField = value;
            }
        }
    }
}
