namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacScanNotification : Schema {
        
        private Notification notificationField;
        
        private bool listPermissionsErrorsInNotificationField;
        
        private MacScanNotificationFilesToDisplayInNotification filesToDisplayInNotificationField;
        
        public MacScanNotification() {
            this.listPermissionsErrorsInNotificationField = true;
            this.filesToDisplayInNotificationField = MacScanNotificationFilesToDisplayInNotification.SHOW_ONLY_INFECTED_FILES;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Notification Notification {
            get {
                return this.notificationField;
            }
            set {
                this.notificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ListPermissionsErrorsInNotification {
            get {
                return this.listPermissionsErrorsInNotificationField;
            }
            set {
                this.listPermissionsErrorsInNotificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacScanNotificationFilesToDisplayInNotification.SHOW_ONLY_INFECTED_FILES)]
        public MacScanNotificationFilesToDisplayInNotification FilesToDisplayInNotification {
            get {
                return this.filesToDisplayInNotificationField;
            }
            set {
                this.filesToDisplayInNotificationField = value;
            }
        }
    }
}
