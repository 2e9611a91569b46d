namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AdvancedScanOptions : Schema {
        private bool sleepScanOnBatteryField;
        
        private bool startupScansOnLoginField;
        
        private bool notificationWhenLoggedOffField;
        
        private bool userModifyScanField;
        
        private bool quickscanOnNewDefsField;
        
        private bool runUserScansField;
        
        public AdvancedScanOptions() {
            this.sleepScanOnBatteryField = true;
            this.startupScansOnLoginField = false;
            this.notificationWhenLoggedOffField = true;
            this.userModifyScanField = false;
            this.quickscanOnNewDefsField = false;
            this.runUserScansField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SleepScanOnBattery {
            get {
                return this.sleepScanOnBatteryField;
            }
            set {
                this.sleepScanOnBatteryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool StartupScansOnLogin {
            get {
                return this.startupScansOnLoginField;
            }
            set {
                this.startupScansOnLoginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NotificationWhenLoggedOff {
            get {
                return this.notificationWhenLoggedOffField;
            }
            set {
                this.notificationWhenLoggedOffField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UserModifyScan {
            get {
                return this.userModifyScanField;
            }
            set {
                this.userModifyScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool QuickscanOnNewDefs {
            get {
                return this.quickscanOnNewDefsField;
            }
            set {
                this.quickscanOnNewDefsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RunUserScans {
            get {
                return this.runUserScansField;
            }
            set {
                this.runUserScansField = value;
            }
        }
    }
}
