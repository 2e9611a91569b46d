namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ScanSchedule : Schema {
        private bool useDefaultScanFrequencyField;
        
        private bool lockUseDefaultScanFrequencyField;
        
        private ScanScheduleApplyModeUseDefaultScanFrequency applyModeUseDefaultScanFrequencyField;
        
        private bool newProcessScanningEnabledField;
        
        private bool lockNewProcessScanningEnabledField;
        
        private ScanScheduleApplyModeNewProcessScanningEnabled applyModeNewProcessScanningEnabledField;
        
        private long incrementalScanFrequencyField;
        
        private bool lockIncrementalScanFrequencyField;
        
        private ScanScheduleApplyModeIncrementalScanFrequency applyModeIncrementalScanFrequencyField;
        
        public ScanSchedule() {
            this.useDefaultScanFrequencyField = true;
            this.lockUseDefaultScanFrequencyField = false;
            this.applyModeUseDefaultScanFrequencyField = ScanScheduleApplyModeUseDefaultScanFrequency.ADMIN;
            this.newProcessScanningEnabledField = false;
            this.lockNewProcessScanningEnabledField = false;
            this.applyModeNewProcessScanningEnabledField = ScanScheduleApplyModeNewProcessScanningEnabled.ADMIN;
            this.incrementalScanFrequencyField = ((long)(60));
            this.lockIncrementalScanFrequencyField = false;
            this.applyModeIncrementalScanFrequencyField = ScanScheduleApplyModeIncrementalScanFrequency.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool UseDefaultScanFrequency {
            get {
                return this.useDefaultScanFrequencyField;
            }
            set {
                this.useDefaultScanFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockUseDefaultScanFrequency {
            get {
                return this.lockUseDefaultScanFrequencyField;
            }
            set {
                this.lockUseDefaultScanFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanScheduleApplyModeUseDefaultScanFrequency.ADMIN)]
        public ScanScheduleApplyModeUseDefaultScanFrequency ApplyModeUseDefaultScanFrequency {
            get {
                return this.applyModeUseDefaultScanFrequencyField;
            }
            set {
                this.applyModeUseDefaultScanFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NewProcessScanningEnabled {
            get {
                return this.newProcessScanningEnabledField;
            }
            set {
                this.newProcessScanningEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNewProcessScanningEnabled {
            get {
                return this.lockNewProcessScanningEnabledField;
            }
            set {
                this.lockNewProcessScanningEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanScheduleApplyModeNewProcessScanningEnabled.ADMIN)]
        public ScanScheduleApplyModeNewProcessScanningEnabled ApplyModeNewProcessScanningEnabled {
            get {
                return this.applyModeNewProcessScanningEnabledField;
            }
            set {
                this.applyModeNewProcessScanningEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "60")]
        public long IncrementalScanFrequency {
            get {
                return this.incrementalScanFrequencyField;
            }
            set {
                this.incrementalScanFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockIncrementalScanFrequency {
            get {
                return this.lockIncrementalScanFrequencyField;
            }
            set {
                this.lockIncrementalScanFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScanScheduleApplyModeIncrementalScanFrequency.ADMIN)]
        public ScanScheduleApplyModeIncrementalScanFrequency ApplyModeIncrementalScanFrequency {
            get {
                return this.applyModeIncrementalScanFrequencyField;
            }
            set {
                this.applyModeIncrementalScanFrequencyField = value;
            }
        }
    }
}
