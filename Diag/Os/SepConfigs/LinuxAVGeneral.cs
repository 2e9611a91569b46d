namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LinuxAVGeneral : Schema {
        private ScanLess scanLessField;
        
        private CommonImageExclusion commonImageExclusionField;
        
        private WindowsSecurityCenter windowsSecurityCenterField;
        
        private ClientPermissions clientPermissionsField;
        
        private LogHandling logHandlingField;
        
        private InternetBrowserProtection internetBrowserProtectionField;
        
        private SharedInsightCache sharedInsightCacheField;
        
        private string nameField;
        
        private bool displayErrorPopupField;
        
        private string errorReportingBaseUrlField;
        
        private string errorReportingTextField;
        
        public LinuxAVGeneral() {
            this.displayErrorPopupField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanLess ScanLess {
            get {
                return this.scanLessField;
            }
            set {
                this.scanLessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CommonImageExclusion CommonImageExclusion {
            get {
                return this.commonImageExclusionField;
            }
            set {
                this.commonImageExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WindowsSecurityCenter WindowsSecurityCenter {
            get {
                return this.windowsSecurityCenterField;
            }
            set {
                this.windowsSecurityCenterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ClientPermissions ClientPermissions {
            get {
                return this.clientPermissionsField;
            }
            set {
                this.clientPermissionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LogHandling LogHandling {
            get {
                return this.logHandlingField;
            }
            set {
                this.logHandlingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InternetBrowserProtection InternetBrowserProtection {
            get {
                return this.internetBrowserProtectionField;
            }
            set {
                this.internetBrowserProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SharedInsightCache SharedInsightCache {
            get {
                return this.sharedInsightCacheField;
            }
            set {
                this.sharedInsightCacheField = value;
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
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayErrorPopup {
            get {
                return this.displayErrorPopupField;
            }
            set {
                this.displayErrorPopupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ErrorReportingBaseUrl {
            get {
                return this.errorReportingBaseUrlField;
            }
            set {
                this.errorReportingBaseUrlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ErrorReportingText {
            get {
                return this.errorReportingTextField;
            }
            set {
                this.errorReportingTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommonImageExclusion : Schema {
        private bool enableCIEForAPScanField;
        
        private bool enableCIEForOtherScanField;
        
        public CommonImageExclusion() {
            this.enableCIEForAPScanField = false;
            this.enableCIEForOtherScanField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableCIEForAPScan {
            get {
                return this.enableCIEForAPScanField;
            }
            set {
                this.enableCIEForAPScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableCIEForOtherScan {
            get {
                return this.enableCIEForOtherScanField;
            }
            set {
                this.enableCIEForOtherScanField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class WindowsSecurityCenter : Schema {
        private long wSCDefsUpToDateField;
        
        private long wSCDefsUpToDateLBField;
        
        private WindowsSecurityCenterDisableWSC disableWSCField;
        
        private WindowsSecurityCenterWSCAVAlert wSCAVAlertField;
        
        public WindowsSecurityCenter() {
            this.wSCDefsUpToDateField = ((long)(29));
            this.wSCDefsUpToDateLBField = ((long)(30));
            this.disableWSCField = WindowsSecurityCenterDisableWSC.NEVER;
            this.wSCAVAlertField = WindowsSecurityCenterWSCAVAlert.NOACTION;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "29")]
        public long WSCDefsUpToDate {
            get {
                return this.wSCDefsUpToDateField;
            }
            set {
                this.wSCDefsUpToDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "30")]
        public long WSCDefsUpToDateLB {
            get {
                return this.wSCDefsUpToDateLBField;
            }
            set {
                this.wSCDefsUpToDateLBField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(WindowsSecurityCenterDisableWSC.NEVER)]
        public WindowsSecurityCenterDisableWSC DisableWSC {
            get {
                return this.disableWSCField;
            }
            set {
                this.disableWSCField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(WindowsSecurityCenterWSCAVAlert.NOACTION)]
        public WindowsSecurityCenterWSCAVAlert WSCAVAlert {
            get {
                return this.wSCAVAlertField;
            }
            set {
                this.wSCAVAlertField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ClientPermissions : Schema {
        private NetScanPassword netScanPasswordField;
        
        private NetScanPassword2 netScanPassword2Field;
        
        private bool lockUnloadServicesField;
        
        private bool useScanNetDrivePasswordField;
        
        public ClientPermissions() {
            this.lockUnloadServicesField = false;
            this.useScanNetDrivePasswordField = true;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetScanPassword NetScanPassword {
            get {
                return this.netScanPasswordField;
            }
            set {
                this.netScanPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetScanPassword2 NetScanPassword2 {
            get {
                return this.netScanPassword2Field;
            }
            set {
                this.netScanPassword2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockUnloadServices {
            get {
                return this.lockUnloadServicesField;
            }
            set {
                this.lockUnloadServicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool UseScanNetDrivePassword {
            get {
                return this.useScanNetDrivePasswordField;
            }
            set {
                this.useScanNetDrivePasswordField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LogHandling : Schema {
        private ForwardedEvent[] forwardedEventField;
        
        private long timedBasedAggregationIntervalField;
        
        private long ageLimitField;
        
        private LogHandlingApplyModeAgeLimit applyModeAgeLimitField;
        
        private bool lockAgeLimitField;
        
        private LogHandlingAgeUnits ageUnitsField;
        
        public LogHandling() {
            this.timedBasedAggregationIntervalField = ((long)(300));
            this.ageLimitField = ((long)(43200));
            this.applyModeAgeLimitField = LogHandlingApplyModeAgeLimit.ADMIN;
            this.lockAgeLimitField = false;
            this.ageUnitsField = LogHandlingAgeUnits.PURGE_DAYS;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ForwardedEvent", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ForwardedEvent[] ForwardedEvent {
            get {
                return this.forwardedEventField;
            }
            set {
                this.forwardedEventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "300")]
        public long TimedBasedAggregationInterval {
            get {
                return this.timedBasedAggregationIntervalField;
            }
            set {
                this.timedBasedAggregationIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "43200")]
        public long AgeLimit {
            get {
                return this.ageLimitField;
            }
            set {
                this.ageLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LogHandlingApplyModeAgeLimit.ADMIN)]
        public LogHandlingApplyModeAgeLimit ApplyModeAgeLimit {
            get {
                return this.applyModeAgeLimitField;
            }
            set {
                this.applyModeAgeLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAgeLimit {
            get {
                return this.lockAgeLimitField;
            }
            set {
                this.lockAgeLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LogHandlingAgeUnits.PURGE_DAYS)]
        public LogHandlingAgeUnits AgeUnits {
            get {
                return this.ageUnitsField;
            }
            set {
                this.ageUnitsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ForwardedEvent : Schema {
        private long packageIDField;
        
        private bool packageIDFieldSpecified;
        
        private long eventIDField;
        
        private bool eventIDFieldSpecified;
        
        private bool forwardField;
        
        private bool lockForwardField;
        
        private ForwardedEventApplyModeForward applyModeForwardField;
        
        public ForwardedEvent() {
            this.forwardField = false;
            this.lockForwardField = false;
            this.applyModeForwardField = ForwardedEventApplyModeForward.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PackageID {
            get {
                return this.packageIDField;
            }
            set {
                this.packageIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PackageIDSpecified {
            get {
                return this.packageIDFieldSpecified;
            }
            set {
                this.packageIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long EventID {
            get {
                return this.eventIDField;
            }
            set {
                this.eventIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EventIDSpecified {
            get {
                return this.eventIDFieldSpecified;
            }
            set {
                this.eventIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Forward {
            get {
                return this.forwardField;
            }
            set {
                this.forwardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockForward {
            get {
                return this.lockForwardField;
            }
            set {
                this.lockForwardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ForwardedEventApplyModeForward.ADMIN)]
        public ForwardedEventApplyModeForward ApplyModeForward {
            get {
                return this.applyModeForwardField;
            }
            set {
                this.applyModeForwardField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InternetBrowserProtection : Schema {
        private string homepageAddressField;
        
        private bool lockHomepageAddressField;
        
        private InternetBrowserProtectionApplyModeHomepageAddress applyModeHomepageAddressField;
        
        public InternetBrowserProtection() {
            this.lockHomepageAddressField = false;
            this.applyModeHomepageAddressField = InternetBrowserProtectionApplyModeHomepageAddress.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HomepageAddress {
            get {
                return this.homepageAddressField;
            }
            set {
                this.homepageAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockHomepageAddress {
            get {
                return this.lockHomepageAddressField;
            }
            set {
                this.lockHomepageAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetBrowserProtectionApplyModeHomepageAddress.ADMIN)]
        public InternetBrowserProtectionApplyModeHomepageAddress ApplyModeHomepageAddress {
            get {
                return this.applyModeHomepageAddressField;
            }
            set {
                this.applyModeHomepageAddressField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SharedInsightCache : Schema {
        private bool enabledField;
        
        private bool enabledvSICField;
        
        private bool requireSSLField;
        
        private string hostNameField;
        
        private int portField;
        
        private string usernameField;
        
        private string passwordField;
        
        private SharedInsightCacheEncrypt encryptField;
        
        public SharedInsightCache() {
            this.enabledField = false;
            this.enabledvSICField = false;
            this.requireSSLField = false;
            this.hostNameField = "";
            this.portField = 9005;
            this.encryptField = SharedInsightCacheEncrypt.CLIENT_SIDE;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnabledvSIC {
            get {
                return this.enabledvSICField;
            }
            set {
                this.enabledvSICField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RequireSSL {
            get {
                return this.requireSSLField;
            }
            set {
                this.requireSSLField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string HostName {
            get {
                return this.hostNameField;
            }
            set {
                this.hostNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(9005)]
        public int Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SharedInsightCacheEncrypt.CLIENT_SIDE)]
        public SharedInsightCacheEncrypt Encrypt {
            get {
                return this.encryptField;
            }
            set {
                this.encryptField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LinuxAVGeneralZone : Schema {
        private LinuxAVGeneral[] linuxAVGeneralField;
        
        [System.Xml.Serialization.XmlElementAttribute("LinuxAVGeneral", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVGeneral[] LinuxAVGeneral {
            get {
                return this.linuxAVGeneralField;
            }
            set {
                this.linuxAVGeneralField = value;
            }
        }
    }
}
