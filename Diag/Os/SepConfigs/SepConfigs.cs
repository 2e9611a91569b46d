namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUScheduleAdditionalOptions : Schema {
        
        private LUAvDefinitionCheck lUAvDefinitionCheckField;
        
        private LUChannelFailoverMode lUChannelFailoverModeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUAvDefinitionCheck LUAvDefinitionCheck {
            get {
                return this.lUAvDefinitionCheckField;
            }
            set {
                this.lUAvDefinitionCheckField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUChannelFailoverMode LUChannelFailoverMode {
            get {
                return this.lUChannelFailoverModeField;
            }
            set {
                this.lUChannelFailoverModeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUAvDefinitionCheck : Schema {
        
        private bool enabledField;
        
        private int avDefinitionAgeField;
        
        private LUAvDefinitionCheckFrequency frequencyField;
        
        public LUAvDefinitionCheck() {
            this.enabledField = true;
            this.avDefinitionAgeField = 2;
            this.frequencyField = LUAvDefinitionCheckFrequency.DAYS;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(2)]
        public int AvDefinitionAge {
            get {
                return this.avDefinitionAgeField;
            }
            set {
                this.avDefinitionAgeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LUAvDefinitionCheckFrequency.DAYS)]
        public LUAvDefinitionCheckFrequency Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUChannelFailoverMode : Schema {
        
        private bool enabledField;
        
        private int disconnectDurationField;
        
        private LUChannelFailoverModeFrequency frequencyField;
        
        public LUChannelFailoverMode() {
            this.enabledField = true;
            this.disconnectDurationField = 8;
            this.frequencyField = LUChannelFailoverModeFrequency.HOURS;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(8)]
        public int DisconnectDuration {
            get {
                return this.disconnectDurationField;
            }
            set {
                this.disconnectDurationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LUChannelFailoverModeFrequency.HOURS)]
        public LUChannelFailoverModeFrequency Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
    }

        /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUGeneralConfig : Schema {
        
        private bool allowLocalScheduleChangeField;
        
        private bool allowManualLiveUpdateField;
        
        private bool allowLocalProxySettingChangeField;
        
        private bool allowPatchByLiveUpdateField;
        
        private bool allowSecurityUpdatesDownloadField;
        
        private bool standardHttpHeadersField;

        private bool useLiveUpdateServerForSmallerAVContentPackagesField;

        public LUGeneralConfig() {
            this.allowLocalScheduleChangeField = false;
            this.allowManualLiveUpdateField = false;
            this.allowLocalProxySettingChangeField = false;
            this.allowPatchByLiveUpdateField = false;
            this.allowSecurityUpdatesDownloadField = true;
            this.standardHttpHeadersField = false;
            this.useLiveUpdateServerForSmallerAVContentPackagesField = true;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowLocalScheduleChange {
            get {
                return this.allowLocalScheduleChangeField;
            }
            set {
                this.allowLocalScheduleChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowManualLiveUpdate {
            get {
                return this.allowManualLiveUpdateField;
            }
            set {
                this.allowManualLiveUpdateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowLocalProxySettingChange {
            get {
                return this.allowLocalProxySettingChangeField;
            }
            set {
                this.allowLocalProxySettingChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowPatchByLiveUpdate {
            get {
                return this.allowPatchByLiveUpdateField;
            }
            set {
                this.allowPatchByLiveUpdateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowSecurityUpdatesDownload {
            get {
                return this.allowSecurityUpdatesDownloadField;
            }
            set {
                this.allowSecurityUpdatesDownloadField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool StandardHttpHeaders {
            get {
                return this.standardHttpHeadersField;
            }
            set {
                this.standardHttpHeadersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool UseLiveUpdateServerForSmallerAVContentPackages {
            get {
                return this.useLiveUpdateServerForSmallerAVContentPackagesField;
            }
            set {
                this.useLiveUpdateServerForSmallerAVContentPackagesField = value;
            }
        }
    }

        /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LinuxLUPolicyZone : Schema {
        
        private LinuxLUPolicy[] linuxLUPolicyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LinuxLUPolicy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxLUPolicy[] LinuxLUPolicy {
            get {
                return this.linuxLUPolicyField;
            }
            set {
                this.linuxLUPolicyField = value;
            }
        }
    }

        /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacLUPolicy : Schema {
        
        private LUContentSourceInfo lUContentSourceInfoField;
        
        private LUDownloadSchedule lUDownloadScheduleField;
        
        private LUGeneralConfig lUGeneralConfigField;
        
        private bool enableField;
        
        private string nameField;
        
        private string descriptionField;

        public MacLUPolicy() {
            this.enableField = true;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUContentSourceInfo LUContentSourceInfo {
            get {
                return this.lUContentSourceInfoField;
            }
            set {
                this.lUContentSourceInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUDownloadSchedule LUDownloadSchedule {
            get {
                return this.lUDownloadScheduleField;
            }
            set {
                this.lUDownloadScheduleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUGeneralConfig LUGeneralConfig {
            get {
                return this.lUGeneralConfigField;
            }
            set {
                this.lUGeneralConfigField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacLUPolicyZone : Schema {
        
        private MacLUPolicy[] macLUPolicyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MacLUPolicy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacLUPolicy[] MacLUPolicy {
            get {
                return this.macLUPolicyField;
            }
            set {
                this.macLUPolicyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUPolicy : Schema {
        
        private LUContentSourceInfo lUContentSourceInfoField;
        
        private LUDownloadSchedule lUDownloadScheduleField;
        
        private LUGeneralConfig lUGeneralConfigField;
        
        private bool enableField;
        
        private string nameField;
        
        private string descriptionField;

        public LUPolicy() {
            this.enableField = true;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUContentSourceInfo LUContentSourceInfo {
            get {
                return this.lUContentSourceInfoField;
            }
            set {
                this.lUContentSourceInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUDownloadSchedule LUDownloadSchedule {
            get {
                return this.lUDownloadScheduleField;
            }
            set {
                this.lUDownloadScheduleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUGeneralConfig LUGeneralConfig {
            get {
                return this.lUGeneralConfigField;
            }
            set {
                this.lUGeneralConfigField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LUPolicyZone : Schema {
        
        private LUPolicy[] lUPolicyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LUPolicy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUPolicy[] LUPolicy {
            get {
                return this.lUPolicyField;
            }
            set {
                this.lUPolicyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProtectionNamedObjectSettings : Schema {
        
        private ProtectionTargetSettings protectionTargetSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionTargetSettings ProtectionTargetSettings {
            get {
                return this.protectionTargetSettingsField;
            }
            set {
                this.protectionTargetSettingsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProtectionTargetSettings : Schema {
        
        private ProtectionTargetSettingsProtectionLevel protectionLevelField;
        
        private bool lockProtectionLevelField;
        
        private ProtectionTargetSettingsApplyModeProtectionLevel applyModeProtectionLevelField;
        
        private bool displayMessageField;
        
        private bool lockDisplayMessageField;
        
        private ProtectionTargetSettingsApplyModeDisplayMessage applyModeDisplayMessageField;
        
        public ProtectionTargetSettings() {
            this.protectionLevelField = ProtectionTargetSettingsProtectionLevel.BLOCK_WITHOUT_LOG;
            this.lockProtectionLevelField = false;
            this.applyModeProtectionLevelField = ProtectionTargetSettingsApplyModeProtectionLevel.ADMIN;
            this.displayMessageField = false;
            this.lockDisplayMessageField = false;
            this.applyModeDisplayMessageField = ProtectionTargetSettingsApplyModeDisplayMessage.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProtectionTargetSettingsProtectionLevel.BLOCK_WITHOUT_LOG)]
        public ProtectionTargetSettingsProtectionLevel ProtectionLevel {
            get {
                return this.protectionLevelField;
            }
            set {
                this.protectionLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockProtectionLevel {
            get {
                return this.lockProtectionLevelField;
            }
            set {
                this.lockProtectionLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProtectionTargetSettingsApplyModeProtectionLevel.ADMIN)]
        public ProtectionTargetSettingsApplyModeProtectionLevel ApplyModeProtectionLevel {
            get {
                return this.applyModeProtectionLevelField;
            }
            set {
                this.applyModeProtectionLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayMessage {
            get {
                return this.displayMessageField;
            }
            set {
                this.displayMessageField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProtectionTargetSettingsApplyModeDisplayMessage.ADMIN)]
        public ProtectionTargetSettingsApplyModeDisplayMessage ApplyModeDisplayMessage {
            get {
                return this.applyModeDisplayMessageField;
            }
            set {
                this.applyModeDisplayMessageField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProtectionProcessSettings : Schema {
        
        private ProtectionTargetSettings protectionTargetSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionTargetSettings ProtectionTargetSettings {
            get {
                return this.protectionTargetSettingsField;
            }
            set {
                this.protectionTargetSettingsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProtectionRegistrySettings : Schema {
        
        private ProtectionTargetSettings protectionTargetSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionTargetSettings ProtectionTargetSettings {
            get {
                return this.protectionTargetSettingsField;
            }
            set {
                this.protectionTargetSettingsField = value;
            }
        }
    }

        /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProtectionFileSettings : Schema {
        
        private ProtectionTargetSettings protectionTargetSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionTargetSettings ProtectionTargetSettings {
            get {
                return this.protectionTargetSettingsField;
            }
            set {
                this.protectionTargetSettingsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SymProtectPolicy : Schema {
        
        private ProtectionFileSettings protectionFileSettingsField;
        
        private ProtectionRegistrySettings protectionRegistrySettingsField;
        
        private ProtectionProcessSettings protectionProcessSettingsField;
        
        private ProtectionNamedObjectSettings protectionNamedObjectSettingsField;
        
        private NotificationOptions notificationOptionsField;
        
        private string nameField;
        
        private bool enabledField;
        
        private bool lockEnabledField;
        
        private SymProtectPolicyApplyModeEnabled applyModeEnabledField;
        
        private bool protectStandaloneField;
        
        private bool lockProtectStandaloneField;
        
        private SymProtectPolicyApplyModeProtectStandalone applyModeProtectStandaloneField;
        
        private bool lockDisableDefaultEventExclusionsField;
        
        private SymProtectPolicyApplyModeDisableDefaultEventExclusions applyModeDisableDefaultEventExclusionsField;
        
        private bool disableDefaultEventExclusionsField;
        
        private bool lockEventTimeoutQueryField;
        
        private SymProtectPolicyApplyModeEventTimeoutQuery applyModeEventTimeoutQueryField;
        
        private long eventTimeoutQueryField;
        
        private bool lockEventTimeoutSetField;
        
        private SymProtectPolicyApplyModeEventTimeoutSet applyModeEventTimeoutSetField;
        
        private long eventTimeoutSetField;
        
        private bool lockEventTimeoutDefaultField;
        
        private SymProtectPolicyApplyModeEventTimeoutDefault applyModeEventTimeoutDefaultField;
        
        private long eventTimeoutDefaultField;
        
        public SymProtectPolicy() {
            this.enabledField = true;
            this.lockEnabledField = false;
            this.applyModeEnabledField = SymProtectPolicyApplyModeEnabled.ADMIN;
            this.protectStandaloneField = true;
            this.lockProtectStandaloneField = false;
            this.applyModeProtectStandaloneField = SymProtectPolicyApplyModeProtectStandalone.ADMIN;
            this.lockDisableDefaultEventExclusionsField = false;
            this.applyModeDisableDefaultEventExclusionsField = SymProtectPolicyApplyModeDisableDefaultEventExclusions.ADMIN;
            this.disableDefaultEventExclusionsField = false;
            this.lockEventTimeoutQueryField = false;
            this.applyModeEventTimeoutQueryField = SymProtectPolicyApplyModeEventTimeoutQuery.ADMIN;
            this.eventTimeoutQueryField = ((long)(60000));
            this.lockEventTimeoutSetField = false;
            this.applyModeEventTimeoutSetField = SymProtectPolicyApplyModeEventTimeoutSet.ADMIN;
            this.eventTimeoutSetField = ((long)(60000));
            this.lockEventTimeoutDefaultField = false;
            this.applyModeEventTimeoutDefaultField = SymProtectPolicyApplyModeEventTimeoutDefault.ADMIN;
            this.eventTimeoutDefaultField = ((long)(60000));
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionFileSettings ProtectionFileSettings {
            get {
                return this.protectionFileSettingsField;
            }
            set {
                this.protectionFileSettingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionRegistrySettings ProtectionRegistrySettings {
            get {
                return this.protectionRegistrySettingsField;
            }
            set {
                this.protectionRegistrySettingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionProcessSettings ProtectionProcessSettings {
            get {
                return this.protectionProcessSettingsField;
            }
            set {
                this.protectionProcessSettingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProtectionNamedObjectSettings ProtectionNamedObjectSettings {
            get {
                return this.protectionNamedObjectSettingsField;
            }
            set {
                this.protectionNamedObjectSettingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NotificationOptions NotificationOptions {
            get {
                return this.notificationOptionsField;
            }
            set {
                this.notificationOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnabled {
            get {
                return this.lockEnabledField;
            }
            set {
                this.lockEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeEnabled.ADMIN)]
        public SymProtectPolicyApplyModeEnabled ApplyModeEnabled {
            get {
                return this.applyModeEnabledField;
            }
            set {
                this.applyModeEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ProtectStandalone {
            get {
                return this.protectStandaloneField;
            }
            set {
                this.protectStandaloneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockProtectStandalone {
            get {
                return this.lockProtectStandaloneField;
            }
            set {
                this.lockProtectStandaloneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeProtectStandalone.ADMIN)]
        public SymProtectPolicyApplyModeProtectStandalone ApplyModeProtectStandalone {
            get {
                return this.applyModeProtectStandaloneField;
            }
            set {
                this.applyModeProtectStandaloneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisableDefaultEventExclusions {
            get {
                return this.lockDisableDefaultEventExclusionsField;
            }
            set {
                this.lockDisableDefaultEventExclusionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeDisableDefaultEventExclusions.ADMIN)]
        public SymProtectPolicyApplyModeDisableDefaultEventExclusions ApplyModeDisableDefaultEventExclusions {
            get {
                return this.applyModeDisableDefaultEventExclusionsField;
            }
            set {
                this.applyModeDisableDefaultEventExclusionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisableDefaultEventExclusions {
            get {
                return this.disableDefaultEventExclusionsField;
            }
            set {
                this.disableDefaultEventExclusionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEventTimeoutQuery {
            get {
                return this.lockEventTimeoutQueryField;
            }
            set {
                this.lockEventTimeoutQueryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeEventTimeoutQuery.ADMIN)]
        public SymProtectPolicyApplyModeEventTimeoutQuery ApplyModeEventTimeoutQuery {
            get {
                return this.applyModeEventTimeoutQueryField;
            }
            set {
                this.applyModeEventTimeoutQueryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "60000")]
        public long EventTimeoutQuery {
            get {
                return this.eventTimeoutQueryField;
            }
            set {
                this.eventTimeoutQueryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEventTimeoutSet {
            get {
                return this.lockEventTimeoutSetField;
            }
            set {
                this.lockEventTimeoutSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeEventTimeoutSet.ADMIN)]
        public SymProtectPolicyApplyModeEventTimeoutSet ApplyModeEventTimeoutSet {
            get {
                return this.applyModeEventTimeoutSetField;
            }
            set {
                this.applyModeEventTimeoutSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "60000")]
        public long EventTimeoutSet {
            get {
                return this.eventTimeoutSetField;
            }
            set {
                this.eventTimeoutSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEventTimeoutDefault {
            get {
                return this.lockEventTimeoutDefaultField;
            }
            set {
                this.lockEventTimeoutDefaultField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SymProtectPolicyApplyModeEventTimeoutDefault.ADMIN)]
        public SymProtectPolicyApplyModeEventTimeoutDefault ApplyModeEventTimeoutDefault {
            get {
                return this.applyModeEventTimeoutDefaultField;
            }
            set {
                this.applyModeEventTimeoutDefaultField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "60000")]
        public long EventTimeoutDefault {
            get {
                return this.eventTimeoutDefaultField;
            }
            set {
                this.eventTimeoutDefaultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NotificationOptions : Schema {
        
        private MessageText messageTextField;
        
        private bool displayMessageField;
        
        private bool lockDisplayMessageField;
        
        private NotificationOptionsApplyModeDisplayMessage applyModeDisplayMessageField;
        
        private bool displayResultDialogField;
        
        private bool lockDisplayResultDialogField;
        
        private NotificationOptionsApplyModeDisplayResultDialog applyModeDisplayResultDialogField;
        
        public NotificationOptions() {
            this.displayMessageField = false;
            this.lockDisplayMessageField = false;
            this.applyModeDisplayMessageField = NotificationOptionsApplyModeDisplayMessage.ADMIN;
            this.displayResultDialogField = false;
            this.lockDisplayResultDialogField = false;
            this.applyModeDisplayResultDialogField = NotificationOptionsApplyModeDisplayResultDialog.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MessageText MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayMessage {
            get {
                return this.displayMessageField;
            }
            set {
                this.displayMessageField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NotificationOptionsApplyModeDisplayMessage.ADMIN)]
        public NotificationOptionsApplyModeDisplayMessage ApplyModeDisplayMessage {
            get {
                return this.applyModeDisplayMessageField;
            }
            set {
                this.applyModeDisplayMessageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayResultDialog {
            get {
                return this.displayResultDialogField;
            }
            set {
                this.displayResultDialogField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisplayResultDialog {
            get {
                return this.lockDisplayResultDialogField;
            }
            set {
                this.lockDisplayResultDialogField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NotificationOptionsApplyModeDisplayResultDialog.ADMIN)]
        public NotificationOptionsApplyModeDisplayResultDialog ApplyModeDisplayResultDialog {
            get {
                return this.applyModeDisplayResultDialogField;
            }
            set {
                this.applyModeDisplayResultDialogField = value;
            }
        }
    }
}
