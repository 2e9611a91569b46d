namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Schedule : Schema {
        private Name nameField;
        
        private bool enabledField;
        
        private bool enabledFieldSpecified;
        
        private long dayOfMonthField;
        
        private bool dayOfMonthFieldSpecified;
        
        private long dayOfWeekField;
        
        private bool dayOfWeekFieldSpecified;
        
        private long minOfDayField;
        
        private bool minOfDayFieldSpecified;
        
        private ScheduleType typeField;
        
        private bool typeFieldSpecified;
        
        private long createdField;
        
        private bool missedEventEnabledField;
        
        private bool missedEventEnabledFieldSpecified;
        
        private long timeWindowDailyField;
        
        private bool timeWindowDailyFieldSpecified;
        
        private long timeWindowWeeklyField;
        
        private bool timeWindowWeeklyFieldSpecified;
        
        private long timeWindowMonthlyField;
        
        private bool timeWindowMonthlyFieldSpecified;
        
        private ScheduleScanTimeWindow scanTimeWindowField;
        
        private int scanUptoSecondsField;
        
        private bool scanUptoSecondsFieldSpecified;
        
        private bool randomizeScanStartTimeField;
        
        public Schedule() {
            this.scanTimeWindowField = ScheduleScanTimeWindow.SCAN_UNTIL_FINISHED;
            this.randomizeScanStartTimeField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Name Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnabledSpecified {
            get {
                return this.enabledFieldSpecified;
            }
            set {
                this.enabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long DayOfMonth {
            get {
                return this.dayOfMonthField;
            }
            set {
                this.dayOfMonthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DayOfMonthSpecified {
            get {
                return this.dayOfMonthFieldSpecified;
            }
            set {
                this.dayOfMonthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long DayOfWeek {
            get {
                return this.dayOfWeekField;
            }
            set {
                this.dayOfWeekField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DayOfWeekSpecified {
            get {
                return this.dayOfWeekFieldSpecified;
            }
            set {
                this.dayOfWeekFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MinOfDay {
            get {
                return this.minOfDayField;
            }
            set {
                this.minOfDayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinOfDaySpecified {
            get {
                return this.minOfDayFieldSpecified;
            }
            set {
                this.minOfDayFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScheduleType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool MissedEventEnabled {
            get {
                return this.missedEventEnabledField;
            }
            set {
                this.missedEventEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MissedEventEnabledSpecified {
            get {
                return this.missedEventEnabledFieldSpecified;
            }
            set {
                this.missedEventEnabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TimeWindowDaily {
            get {
                return this.timeWindowDailyField;
            }
            set {
                this.timeWindowDailyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeWindowDailySpecified {
            get {
                return this.timeWindowDailyFieldSpecified;
            }
            set {
                this.timeWindowDailyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TimeWindowWeekly {
            get {
                return this.timeWindowWeeklyField;
            }
            set {
                this.timeWindowWeeklyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeWindowWeeklySpecified {
            get {
                return this.timeWindowWeeklyFieldSpecified;
            }
            set {
                this.timeWindowWeeklyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TimeWindowMonthly {
            get {
                return this.timeWindowMonthlyField;
            }
            set {
                this.timeWindowMonthlyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeWindowMonthlySpecified {
            get {
                return this.timeWindowMonthlyFieldSpecified;
            }
            set {
                this.timeWindowMonthlyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScheduleScanTimeWindow.SCAN_UNTIL_FINISHED)]
        public ScheduleScanTimeWindow ScanTimeWindow {
            get {
                return this.scanTimeWindowField;
            }
            set {
                this.scanTimeWindowField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScanUptoSeconds {
            get {
                return this.scanUptoSecondsField;
            }
            set {
                this.scanUptoSecondsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScanUptoSecondsSpecified {
            get {
                return this.scanUptoSecondsFieldSpecified;
            }
            set {
                this.scanUptoSecondsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RandomizeScanStartTime {
            get {
                return this.randomizeScanStartTimeField;
            }
            set {
                this.randomizeScanStartTimeField = value;
            }
        }
    }
}
