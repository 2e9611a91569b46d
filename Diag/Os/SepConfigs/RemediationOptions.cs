namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RemediationOptions : Schema {
        private bool terminateProcessesField;
        
        private bool stopServicesField;
        
        private bool lockTerminateProcessesField;
        
        private RemediationOptionsApplyModeTerminateProcesses applyModeTerminateProcessesField;
        
        private bool lockStopServicesField;
        
        private RemediationOptionsApplyModeStopServices applyModeStopServicesField;
        
        public RemediationOptions() {
            this.terminateProcessesField = false;
            this.stopServicesField = false;
            this.lockTerminateProcessesField = false;
            this.applyModeTerminateProcessesField = RemediationOptionsApplyModeTerminateProcesses.ADMIN;
            this.lockStopServicesField = false;
            this.applyModeStopServicesField = RemediationOptionsApplyModeStopServices.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool TerminateProcesses {
            get {
                return this.terminateProcessesField;
            }
            set {
                this.terminateProcessesField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockTerminateProcesses {
            get {
                return this.lockTerminateProcessesField;
            }
            set {
                this.lockTerminateProcessesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RemediationOptionsApplyModeTerminateProcesses.ADMIN)]
        public RemediationOptionsApplyModeTerminateProcesses ApplyModeTerminateProcesses {
            get {
                return this.applyModeTerminateProcessesField;
            }
            set {
                this.applyModeTerminateProcessesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockStopServices {
            get {
                return this.lockStopServicesField;
            }
            set {
                this.lockStopServicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RemediationOptionsApplyModeStopServices.ADMIN)]
        public RemediationOptionsApplyModeStopServices ApplyModeStopServices {
            get {
                return this.applyModeStopServicesField;
            }
            set {
                this.applyModeStopServicesField = value;
            }
        }
    }
}
