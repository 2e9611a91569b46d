namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SecuritySetting : Schema {
        
        private NetAppFileProtectionAlert netAppFileProtectionAlertField;
        
        private SecurityRuleGroupOnNI[] securityRuleGroupOnNIField;
        
        private SecurityRuleGroupOnNIExt[] securityRuleGroupOnNIExtField;
        
        private TrojanProtection trojanProtectionField;
        
        private AppAuthenticationProtection appAuthenticationProtectionField;
        
        private UserNotification userNotificationField;
        
        private DriverLevelProtection driverLevelProtectionField;
        
        private TsePluginStore tsePluginStoreField;
        
        private ReverseDNS reverseDNSField;
        
        private UnregulatedHostGroupLink unregulatedHostGroupLinkField;
        
        private SyvenorPEPSettingGroupLink syvenorPEPSettingGroupLinkField;
        
        private WindowsIntegration windowsIntegrationField;
        
        private OSIntegration oSIntegrationField;
        
        private BlockSuspiciousAndIllegalIP blockSuspiciousAndIllegalIPField;
        
        private string nameField;
        
        private string descriptionField;
        
        private bool matchedRuleIdInTrafficLogField;
        
        private bool enableBackTracingField;
        
        private bool enableFireWallField;
        
        private bool enableLocalAppBlockingNotificationField;
        
        private bool enableLocalAppBlockingNotificationFieldSpecified;
        
        private bool intrusionNotificationField;
        
        private bool enableIdsField;
        
        private bool lockEnableIdsField;
        
        private SecuritySettingApplyModeEnableIds applyModeEnableIdsField;
        
        private bool allowIpFragmentField;
        
        private string askAppAdditionalTextField;
        
        private bool notifyVpnEnforcerMessageField;
        
        private string vpnEnforcerMessageAdditionalTextField;
        
        private bool enableSmartDhcpField;
        
        private bool enableSmartDnsField;
        
        private bool enableSmartNetbiosField;
        
        private bool enableSmartArpField;
        
        private bool enableSmartWinsField;
        
        private bool enableSmartSmcTrafficField;
        
        private bool enablePortScanDetectionField;
        
        private bool enableDosProtectionField;
        
        private bool allowTokenRingTrafficField;
        
        private bool enableSmartAntiHijackField;
        
        private bool enableBrowserProtectionField;
        
        private bool lockEnableBrowserProtectionField;
        
        private bool enablePEPField;
        
        private bool lockEnablePEPField;
        
        private bool browserProtectionLogOnlyModeField;
        
        private bool lockBrowserProtectionLogOnlyModeField;
        
        private SecuritySettingApplyModeBrowserProtectionLogOnlyMode applyModeBrowserProtectionLogOnlyModeField;
        
        private SecuritySettingApplyModeEnableBrowserProtection applyModeEnableBrowserProtectionField;
        
        private SecuritySettingApplyModeEnablePEP applyModeEnablePEPField;
        
        private bool enableOutOfBandScanningField;
        
        private bool enableServerOptimizedSignaturesField;
        
        private bool enableSmartNtpField;
        
        private bool enableStealthModeField;
        
        public SecuritySetting() {
            this.enableFireWallField = true;
            this.intrusionNotificationField = false;
            this.enableIdsField = false;
            this.lockEnableIdsField = false;
            this.applyModeEnableIdsField = SecuritySettingApplyModeEnableIds.ADMIN;
            this.allowIpFragmentField = false;
            this.notifyVpnEnforcerMessageField = false;
            this.enableSmartDhcpField = true;
            this.enableSmartDnsField = true;
            this.enableSmartNetbiosField = false;
            this.enableSmartArpField = true;
            this.enableSmartWinsField = false;
            this.enableSmartSmcTrafficField = true;
            this.enablePortScanDetectionField = true;
            this.enableDosProtectionField = false;
            this.allowTokenRingTrafficField = true;
            this.enableSmartAntiHijackField = false;
            this.enableBrowserProtectionField = true;
            this.lockEnableBrowserProtectionField = false;
            this.enablePEPField = true;
            this.lockEnablePEPField = false;
            this.browserProtectionLogOnlyModeField = false;
            this.lockBrowserProtectionLogOnlyModeField = false;
            this.applyModeBrowserProtectionLogOnlyModeField = SecuritySettingApplyModeBrowserProtectionLogOnlyMode.ADMIN;
            this.applyModeEnableBrowserProtectionField = SecuritySettingApplyModeEnableBrowserProtection.ADMIN;
            this.applyModeEnablePEPField = SecuritySettingApplyModeEnablePEP.ADMIN;
            this.enableOutOfBandScanningField = false;
            this.enableServerOptimizedSignaturesField = false;
            this.enableSmartNtpField = true;
            this.enableStealthModeField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetAppFileProtectionAlert NetAppFileProtectionAlert {
            get {
                return this.netAppFileProtectionAlertField;
            }
            set {
                this.netAppFileProtectionAlertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SecurityRuleGroupOnNI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityRuleGroupOnNI[] SecurityRuleGroupOnNI {
            get {
                return this.securityRuleGroupOnNIField;
            }
            set {
                this.securityRuleGroupOnNIField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SecurityRuleGroupOnNIExt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityRuleGroupOnNIExt[] SecurityRuleGroupOnNIExt {
            get {
                return this.securityRuleGroupOnNIExtField;
            }
            set {
                this.securityRuleGroupOnNIExtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TrojanProtection TrojanProtection {
            get {
                return this.trojanProtectionField;
            }
            set {
                this.trojanProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AppAuthenticationProtection AppAuthenticationProtection {
            get {
                return this.appAuthenticationProtectionField;
            }
            set {
                this.appAuthenticationProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UserNotification UserNotification {
            get {
                return this.userNotificationField;
            }
            set {
                this.userNotificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DriverLevelProtection DriverLevelProtection {
            get {
                return this.driverLevelProtectionField;
            }
            set {
                this.driverLevelProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TsePluginStore TsePluginStore {
            get {
                return this.tsePluginStoreField;
            }
            set {
                this.tsePluginStoreField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ReverseDNS ReverseDNS {
            get {
                return this.reverseDNSField;
            }
            set {
                this.reverseDNSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UnregulatedHostGroupLink UnregulatedHostGroupLink {
            get {
                return this.unregulatedHostGroupLinkField;
            }
            set {
                this.unregulatedHostGroupLinkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SyvenorPEPSettingGroupLink SyvenorPEPSettingGroupLink {
            get {
                return this.syvenorPEPSettingGroupLinkField;
            }
            set {
                this.syvenorPEPSettingGroupLinkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WindowsIntegration WindowsIntegration {
            get {
                return this.windowsIntegrationField;
            }
            set {
                this.windowsIntegrationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OSIntegration OSIntegration {
            get {
                return this.oSIntegrationField;
            }
            set {
                this.oSIntegrationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BlockSuspiciousAndIllegalIP BlockSuspiciousAndIllegalIP {
            get {
                return this.blockSuspiciousAndIllegalIPField;
            }
            set {
                this.blockSuspiciousAndIllegalIPField = value;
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
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool MatchedRuleIdInTrafficLog {
            get {
                return this.matchedRuleIdInTrafficLogField;
            }
            set {
                this.matchedRuleIdInTrafficLogField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableBackTracing {
            get {
                return this.enableBackTracingField;
            }
            set {
                this.enableBackTracingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableFireWall {
            get {
                return this.enableFireWallField;
            }
            set {
                this.enableFireWallField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableLocalAppBlockingNotification {
            get {
                return this.enableLocalAppBlockingNotificationField;
            }
            set {
                this.enableLocalAppBlockingNotificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableLocalAppBlockingNotificationSpecified {
            get {
                return this.enableLocalAppBlockingNotificationFieldSpecified;
            }
            set {
                this.enableLocalAppBlockingNotificationFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IntrusionNotification {
            get {
                return this.intrusionNotificationField;
            }
            set {
                this.intrusionNotificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableIds {
            get {
                return this.enableIdsField;
            }
            set {
                this.enableIdsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableIds {
            get {
                return this.lockEnableIdsField;
            }
            set {
                this.lockEnableIdsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecuritySettingApplyModeEnableIds.ADMIN)]
        public SecuritySettingApplyModeEnableIds ApplyModeEnableIds {
            get {
                return this.applyModeEnableIdsField;
            }
            set {
                this.applyModeEnableIdsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowIpFragment {
            get {
                return this.allowIpFragmentField;
            }
            set {
                this.allowIpFragmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AskAppAdditionalText {
            get {
                return this.askAppAdditionalTextField;
            }
            set {
                this.askAppAdditionalTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NotifyVpnEnforcerMessage {
            get {
                return this.notifyVpnEnforcerMessageField;
            }
            set {
                this.notifyVpnEnforcerMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VpnEnforcerMessageAdditionalText {
            get {
                return this.vpnEnforcerMessageAdditionalTextField;
            }
            set {
                this.vpnEnforcerMessageAdditionalTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSmartDhcp {
            get {
                return this.enableSmartDhcpField;
            }
            set {
                this.enableSmartDhcpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSmartDns {
            get {
                return this.enableSmartDnsField;
            }
            set {
                this.enableSmartDnsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableSmartNetbios {
            get {
                return this.enableSmartNetbiosField;
            }
            set {
                this.enableSmartNetbiosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSmartArp {
            get {
                return this.enableSmartArpField;
            }
            set {
                this.enableSmartArpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableSmartWins {
            get {
                return this.enableSmartWinsField;
            }
            set {
                this.enableSmartWinsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSmartSmcTraffic {
            get {
                return this.enableSmartSmcTrafficField;
            }
            set {
                this.enableSmartSmcTrafficField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnablePortScanDetection {
            get {
                return this.enablePortScanDetectionField;
            }
            set {
                this.enablePortScanDetectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableDosProtection {
            get {
                return this.enableDosProtectionField;
            }
            set {
                this.enableDosProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowTokenRingTraffic {
            get {
                return this.allowTokenRingTrafficField;
            }
            set {
                this.allowTokenRingTrafficField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableSmartAntiHijack {
            get {
                return this.enableSmartAntiHijackField;
            }
            set {
                this.enableSmartAntiHijackField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableBrowserProtection {
            get {
                return this.enableBrowserProtectionField;
            }
            set {
                this.enableBrowserProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableBrowserProtection {
            get {
                return this.lockEnableBrowserProtectionField;
            }
            set {
                this.lockEnableBrowserProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnablePEP {
            get {
                return this.enablePEPField;
            }
            set {
                this.enablePEPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnablePEP {
            get {
                return this.lockEnablePEPField;
            }
            set {
                this.lockEnablePEPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool BrowserProtectionLogOnlyMode {
            get {
                return this.browserProtectionLogOnlyModeField;
            }
            set {
                this.browserProtectionLogOnlyModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockBrowserProtectionLogOnlyMode {
            get {
                return this.lockBrowserProtectionLogOnlyModeField;
            }
            set {
                this.lockBrowserProtectionLogOnlyModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecuritySettingApplyModeBrowserProtectionLogOnlyMode.ADMIN)]
        public SecuritySettingApplyModeBrowserProtectionLogOnlyMode ApplyModeBrowserProtectionLogOnlyMode {
            get {
                return this.applyModeBrowserProtectionLogOnlyModeField;
            }
            set {
                this.applyModeBrowserProtectionLogOnlyModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecuritySettingApplyModeEnableBrowserProtection.ADMIN)]
        public SecuritySettingApplyModeEnableBrowserProtection ApplyModeEnableBrowserProtection {
            get {
                return this.applyModeEnableBrowserProtectionField;
            }
            set {
                this.applyModeEnableBrowserProtectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecuritySettingApplyModeEnablePEP.ADMIN)]
        public SecuritySettingApplyModeEnablePEP ApplyModeEnablePEP {
            get {
                return this.applyModeEnablePEPField;
            }
            set {
                this.applyModeEnablePEPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableOutOfBandScanning {
            get {
                return this.enableOutOfBandScanningField;
            }
            set {
                this.enableOutOfBandScanningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableServerOptimizedSignatures {
            get {
                return this.enableServerOptimizedSignaturesField;
            }
            set {
                this.enableServerOptimizedSignaturesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSmartNtp {
            get {
                return this.enableSmartNtpField;
            }
            set {
                this.enableSmartNtpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableStealthMode {
            get {
                return this.enableStealthModeField;
            }
            set {
                this.enableStealthModeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SecuritySettingZone : Schema {
        
        private SecuritySetting[] securitySettingField;
        
        [System.Xml.Serialization.XmlElementAttribute("SecuritySetting", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecuritySetting[] SecuritySetting {
            get {
                return this.securitySettingField;
            }
            set {
                this.securitySettingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SharingSetting : Schema {
        
        private string nameField;
        
        private string descriptionField;
        
        private bool enableInternetSharingField;
        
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
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableInternetSharing {
            get {
                return this.enableInternetSharingField;
            }
            set {
                this.enableInternetSharingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SharingSettingZone : Schema {
        
        private SharingSetting[] sharingSettingField;
        
        [System.Xml.Serialization.XmlElementAttribute("SharingSetting", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SharingSetting[] SharingSetting {
            get {
                return this.sharingSettingField;
            }
            set {
                this.sharingSettingField = value;
            }
        }
    }
}
