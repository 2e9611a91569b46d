namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DANotificationOptions : Schema {
        
        private DAMessageText dAMessageTextField;
        
        private BusinessMessageText businessMessageTextField;
        
        private bool displayMessageField;
        
        private bool lockDisplayMessageField;
        
        private DANotificationOptionsApplyModeDisplayMessage applyModeDisplayMessageField;
        
        private bool displayBusinessReasonField;
        
        public DANotificationOptions() {
            this.displayMessageField = true;
            this.lockDisplayMessageField = false;
            this.applyModeDisplayMessageField = DANotificationOptionsApplyModeDisplayMessage.ADMIN;
            this.displayBusinessReasonField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DAMessageText DAMessageText {
            get {
                return this.dAMessageTextField;
            }
            set {
                this.dAMessageTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BusinessMessageText BusinessMessageText {
            get {
                return this.businessMessageTextField;
            }
            set {
                this.businessMessageTextField = value;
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
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisplayMessage {
            get {
                return this.lockDisplayMessageField;
            }
            set {
                this.lockDisplayMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DANotificationOptionsApplyModeDisplayMessage.ADMIN)]
        public DANotificationOptionsApplyModeDisplayMessage ApplyModeDisplayMessage {
            get {
                return this.applyModeDisplayMessageField;
            }
            set {
                this.applyModeDisplayMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayBusinessReason {
            get {
                return this.displayBusinessReasonField;
            }
            set {
                this.displayBusinessReasonField = value;
            }
        }
    }
}
