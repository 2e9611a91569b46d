namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DownloadAdvisorOptions : Schema {
        
        private DANotificationOptions dANotificationOptionsField;
        
        private bool enableDAField;
        
        private bool lockEnableDAField;
        
        private DownloadAdvisorOptionsApplyModeEnableDA applyModeEnableDAField;
        
        private bool dAProgressField;
        
        private bool lockDAProgressField;
        
        private DownloadAdvisorOptionsApplyModeDAProgress applyModeDAProgressField;
        
        private int dAThresholdField;
        
        private bool lockDAThresholdField;
        
        private DownloadAdvisorOptionsApplyModeDAThreshold applyModeDAThresholdField;
        
        private bool dAGrayPromptField;
        
        private bool lockDAGrayPromptField;
        
        private DownloadAdvisorOptionsApplyModeDAGrayPrompt applyModeDAGrayPromptField;
        
        private DownloadAdvisorOptionsDAGrayFirstAction dAGrayFirstActionField;
        
        private bool lockDAGrayFirstActionField;
        
        private DownloadAdvisorOptionsApplyModeDAGrayFirstAction applyModeDAGrayFirstActionField;
        
        private bool dAPrevalenceThresholdEnableField;
        
        private DownloadAdvisorOptionsDAPrevalenceThreshold dAPrevalenceThresholdField;
        
        private bool dAFirstSeenThresholdEnableField;
        
        private int dAFirstSeenDaysThresholdField;
        
        private bool dATrustIntranetField;
        
        private bool lockDATrustIntranetField;
        
        private DownloadAdvisorOptionsApplyModeDATrustIntranet applyModeDATrustIntranetField;
        
        public DownloadAdvisorOptions() {
            this.enableDAField = true;
            this.lockEnableDAField = false;
            this.applyModeEnableDAField = DownloadAdvisorOptionsApplyModeEnableDA.ADMIN;
            this.dAProgressField = false;
            this.lockDAProgressField = false;
            this.applyModeDAProgressField = DownloadAdvisorOptionsApplyModeDAProgress.ADMIN;
            this.dAThresholdField = 500;
            this.lockDAThresholdField = false;
            this.applyModeDAThresholdField = DownloadAdvisorOptionsApplyModeDAThreshold.ADMIN;
            this.dAGrayPromptField = true;
            this.lockDAGrayPromptField = false;
            this.applyModeDAGrayPromptField = DownloadAdvisorOptionsApplyModeDAGrayPrompt.ADMIN;
            this.dAGrayFirstActionField = DownloadAdvisorOptionsDAGrayFirstAction.PROMPT;
            this.lockDAGrayFirstActionField = false;
            this.applyModeDAGrayFirstActionField = DownloadAdvisorOptionsApplyModeDAGrayFirstAction.ADMIN;
            this.dAPrevalenceThresholdEnableField = false;
            this.dAPrevalenceThresholdField = DownloadAdvisorOptionsDAPrevalenceThreshold.FEWER5;
            this.dAFirstSeenThresholdEnableField = false;
            this.dAFirstSeenDaysThresholdField = 2;
            this.dATrustIntranetField = true;
            this.lockDATrustIntranetField = false;
            this.applyModeDATrustIntranetField = DownloadAdvisorOptionsApplyModeDATrustIntranet.ADMIN;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DANotificationOptions DANotificationOptions {
            get {
                return this.dANotificationOptionsField;
            }
            set {
                this.dANotificationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableDA {
            get {
                return this.enableDAField;
            }
            set {
                this.enableDAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableDA {
            get {
                return this.lockEnableDAField;
            }
            set {
                this.lockEnableDAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeEnableDA.ADMIN)]
        public DownloadAdvisorOptionsApplyModeEnableDA ApplyModeEnableDA {
            get {
                return this.applyModeEnableDAField;
            }
            set {
                this.applyModeEnableDAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DAProgress {
            get {
                return this.dAProgressField;
            }
            set {
                this.dAProgressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDAProgress {
            get {
                return this.lockDAProgressField;
            }
            set {
                this.lockDAProgressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeDAProgress.ADMIN)]
        public DownloadAdvisorOptionsApplyModeDAProgress ApplyModeDAProgress {
            get {
                return this.applyModeDAProgressField;
            }
            set {
                this.applyModeDAProgressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(500)]
        public int DAThreshold {
            get {
                return this.dAThresholdField;
            }
            set {
                this.dAThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDAThreshold {
            get {
                return this.lockDAThresholdField;
            }
            set {
                this.lockDAThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeDAThreshold.ADMIN)]
        public DownloadAdvisorOptionsApplyModeDAThreshold ApplyModeDAThreshold {
            get {
                return this.applyModeDAThresholdField;
            }
            set {
                this.applyModeDAThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DAGrayPrompt {
            get {
                return this.dAGrayPromptField;
            }
            set {
                this.dAGrayPromptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDAGrayPrompt {
            get {
                return this.lockDAGrayPromptField;
            }
            set {
                this.lockDAGrayPromptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeDAGrayPrompt.ADMIN)]
        public DownloadAdvisorOptionsApplyModeDAGrayPrompt ApplyModeDAGrayPrompt {
            get {
                return this.applyModeDAGrayPromptField;
            }
            set {
                this.applyModeDAGrayPromptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsDAGrayFirstAction.PROMPT)]
        public DownloadAdvisorOptionsDAGrayFirstAction DAGrayFirstAction {
            get {
                return this.dAGrayFirstActionField;
            }
            set {
                this.dAGrayFirstActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDAGrayFirstAction {
            get {
                return this.lockDAGrayFirstActionField;
            }
            set {
                this.lockDAGrayFirstActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeDAGrayFirstAction.ADMIN)]
        public DownloadAdvisorOptionsApplyModeDAGrayFirstAction ApplyModeDAGrayFirstAction {
            get {
                return this.applyModeDAGrayFirstActionField;
            }
            set {
                this.applyModeDAGrayFirstActionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DAPrevalenceThresholdEnable {
            get {
                return this.dAPrevalenceThresholdEnableField;
            }
            set {
                this.dAPrevalenceThresholdEnableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsDAPrevalenceThreshold.FEWER5)]
        public DownloadAdvisorOptionsDAPrevalenceThreshold DAPrevalenceThreshold {
            get {
                return this.dAPrevalenceThresholdField;
            }
            set {
                this.dAPrevalenceThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DAFirstSeenThresholdEnable {
            get {
                return this.dAFirstSeenThresholdEnableField;
            }
            set {
                this.dAFirstSeenThresholdEnableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(2)]
        public int DAFirstSeenDaysThreshold {
            get {
                return this.dAFirstSeenDaysThresholdField;
            }
            set {
                this.dAFirstSeenDaysThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DATrustIntranet {
            get {
                return this.dATrustIntranetField;
            }
            set {
                this.dATrustIntranetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDATrustIntranet {
            get {
                return this.lockDATrustIntranetField;
            }
            set {
                this.lockDATrustIntranetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DownloadAdvisorOptionsApplyModeDATrustIntranet.ADMIN)]
        public DownloadAdvisorOptionsApplyModeDATrustIntranet ApplyModeDATrustIntranet {
            get {
                return this.applyModeDATrustIntranetField;
            }
            set {
                this.applyModeDATrustIntranetField = value;
            }
        }
    }
}
