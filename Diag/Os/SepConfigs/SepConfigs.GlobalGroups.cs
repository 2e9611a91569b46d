namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GlobalGroups : Schema {
        
        private SharingSettingZone sharingSettingZoneField;
        
        private SecuritySettingZone securitySettingZoneField;
        
        private SecurityRuleGroupZone securityRuleGroupZoneField;
        
        private HostGroupZone hostGroupZoneField;
        
        private HostGroupZoneExt hostGroupZoneExtField;
        
        private TimeGroupZone timeGroupZoneField;
        
        private ApplicationGroupZone applicationGroupZoneField;
        
        private ActionGroupZone actionGroupZoneField;
        
        private NetworkInterfaceGroupZone networkInterfaceGroupZoneField;
        
        private ServiceGroupZone serviceGroupZoneField;
        
        private ServiceGroupZoneExt serviceGroupZoneExtField;
        
        private ArbitrationRuleGroupZone arbitrationRuleGroupZoneField;
        
        private AntiVirusCheckGroupZone antiVirusCheckGroupZoneField;
        
        private ProcessPermissionsGroupZone processPermissionsGroupZoneField;
        
        private ProcessActionGroupZone processActionGroupZoneField;
        
        private PermissionGroupZone permissionGroupZoneField;
        
        private PatternMatchGroupZone patternMatchGroupZoneField;
        
        private OSProtectionSettingGroupZone oSProtectionSettingGroupZoneField;
        
        private CommunicationSettingZone communicationSettingZoneField;
        
        private ExternalCommunicationSettingZone externalCommunicationSettingZoneField;
        
        private NXProtectionGroupZone nXProtectionGroupZoneField;
        
        private CompatibilityGroupZone compatibilityGroupZoneField;
        
        private DeviceActionGroupZone deviceActionGroupZoneField;
        
        private DeviceManagerSettingGroupZone deviceManagerSettingGroupZoneField;
        
        private AVGeneralZone aVGeneralZoneField;
        
        private LinuxAVGeneralZone linuxAVGeneralZoneField;
        
        private AVAutoProtectZone aVAutoProtectZoneField;
        
        private ElamDriverOptionsZone elamDriverOptionsZoneField;
        
        private MacAVAutoProtectZone macAVAutoProtectZoneField;
        
        private MacAVAdminDefinedScanOptionsZone macAVAdminDefinedScanOptionsZoneField;
        
        private MacAVCommandScanOptionsZone macAVCommandScanOptionsZoneField;
        
        private LinuxAVAutoProtectZone linuxAVAutoProtectZoneField;
        
        private LinuxAVAdminDefinedScanOptionsZone linuxAVAdminDefinedScanOptionsZoneField;
        
        private LinuxAVCommandScanOptionsZone linuxAVCommandScanOptionsZoneField;
        
        private AVEmailAutoProtectZone aVEmailAutoProtectZoneField;
        
        private HPPPolicyZone hPPPolicyZoneField;
        
        private HidPolicyZone hidPolicyZoneField;
        
        private TdadPolicyZone tdadPolicyZoneField;
        
        private MemPolicyZone memPolicyZoneField;
        
        private NtrPolicyZone ntrPolicyZoneField;
        
        private LicensingSettingZone licensingSettingZoneField;
        
        private AVAdminDefinedScanOptionsZone aVAdminDefinedScanOptionsZoneField;
        
        private AVCommandScanOptionsZone aVCommandScanOptionsZoneField;
        
        private AVQuarantineZone aVQuarantineZoneField;
        
        private AVVirusDefOptionsZone aVVirusDefOptionsZoneField;
        
        private LinuxAVVirusDefOptionsZone linuxAVVirusDefOptionsZoneField;
        
        private MacAVVirusDefOptionsZone macAVVirusDefOptionsZoneField;
        
        private MacGEHGeneralZone macGEHGeneralZoneField;
        
        private GEHGeneralZone gEHGeneralZoneField;
        
        private HidGeneralZone hidGeneralZoneField;
        
        private TdadGeneralZone tdadGeneralZoneField;
        
        private LinuxGEHGeneralZone linuxGEHGeneralZoneField;
        
        private SyvenorIPSSettingGroupZone syvenorIPSSettingGroupZoneField;
        
        private SymProtectPolicyZone symProtectPolicyZoneField;
        
        private LUPolicyZone lUPolicyZoneField;
        
        private MacLUPolicyZone macLUPolicyZoneField;
        
        private LinuxLUPolicyZone linuxLUPolicyZoneField;
        
        private RebootOptionsZone rebootOptionsZoneField;

        private OptimizationSettingsZone optimizationSettingsZoneField;
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SharingSettingZone SharingSettingZone {
            get {
                return this.sharingSettingZoneField;
            }
            set {
                this.sharingSettingZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecuritySettingZone SecuritySettingZone {
            get {
                return this.securitySettingZoneField;
            }
            set {
                this.securitySettingZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityRuleGroupZone SecurityRuleGroupZone {
            get {
                return this.securityRuleGroupZoneField;
            }
            set {
                this.securityRuleGroupZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HostGroupZone HostGroupZone {
            get {
                return this.hostGroupZoneField;
            }
            set {
                this.hostGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HostGroupZoneExt HostGroupZoneExt {
            get {
                return this.hostGroupZoneExtField;
            }
            set {
                this.hostGroupZoneExtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TimeGroupZone TimeGroupZone {
            get {
                return this.timeGroupZoneField;
            }
            set {
                this.timeGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ApplicationGroupZone ApplicationGroupZone {
            get {
                return this.applicationGroupZoneField;
            }
            set {
                this.applicationGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ActionGroupZone ActionGroupZone {
            get {
                return this.actionGroupZoneField;
            }
            set {
                this.actionGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetworkInterfaceGroupZone NetworkInterfaceGroupZone {
            get {
                return this.networkInterfaceGroupZoneField;
            }
            set {
                this.networkInterfaceGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ServiceGroupZone ServiceGroupZone {
            get {
                return this.serviceGroupZoneField;
            }
            set {
                this.serviceGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ServiceGroupZoneExt ServiceGroupZoneExt {
            get {
                return this.serviceGroupZoneExtField;
            }
            set {
                this.serviceGroupZoneExtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ArbitrationRuleGroupZone ArbitrationRuleGroupZone {
            get {
                return this.arbitrationRuleGroupZoneField;
            }
            set {
                this.arbitrationRuleGroupZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AntiVirusCheckGroupZone AntiVirusCheckGroupZone {
            get {
                return this.antiVirusCheckGroupZoneField;
            }
            set {
                this.antiVirusCheckGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProcessPermissionsGroupZone ProcessPermissionsGroupZone {
            get {
                return this.processPermissionsGroupZoneField;
            }
            set {
                this.processPermissionsGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProcessActionGroupZone ProcessActionGroupZone {
            get {
                return this.processActionGroupZoneField;
            }
            set {
                this.processActionGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PermissionGroupZone PermissionGroupZone {
            get {
                return this.permissionGroupZoneField;
            }
            set {
                this.permissionGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PatternMatchGroupZone PatternMatchGroupZone {
            get {
                return this.patternMatchGroupZoneField;
            }
            set {
                this.patternMatchGroupZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OSProtectionSettingGroupZone OSProtectionSettingGroupZone {
            get {
                return this.oSProtectionSettingGroupZoneField;
            }
            set {
                this.oSProtectionSettingGroupZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CommunicationSettingZone CommunicationSettingZone {
            get {
                return this.communicationSettingZoneField;
            }
            set {
                this.communicationSettingZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ExternalCommunicationSettingZone ExternalCommunicationSettingZone {
            get {
                return this.externalCommunicationSettingZoneField;
            }
            set {
                this.externalCommunicationSettingZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NXProtectionGroupZone NXProtectionGroupZone {
            get {
                return this.nXProtectionGroupZoneField;
            }
            set {
                this.nXProtectionGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CompatibilityGroupZone CompatibilityGroupZone {
            get {
                return this.compatibilityGroupZoneField;
            }
            set {
                this.compatibilityGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DeviceActionGroupZone DeviceActionGroupZone {
            get {
                return this.deviceActionGroupZoneField;
            }
            set {
                this.deviceActionGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DeviceManagerSettingGroupZone DeviceManagerSettingGroupZone {
            get {
                return this.deviceManagerSettingGroupZoneField;
            }
            set {
                this.deviceManagerSettingGroupZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVGeneralZone AVGeneralZone {
            get {
                return this.aVGeneralZoneField;
            }
            set {
                this.aVGeneralZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVGeneralZone LinuxAVGeneralZone {
            get {
                return this.linuxAVGeneralZoneField;
            }
            set {
                this.linuxAVGeneralZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVAutoProtectZone AVAutoProtectZone {
            get {
                return this.aVAutoProtectZoneField;
            }
            set {
                this.aVAutoProtectZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ElamDriverOptionsZone ElamDriverOptionsZone {
            get {
                return this.elamDriverOptionsZoneField;
            }
            set {
                this.elamDriverOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVAutoProtectZone MacAVAutoProtectZone {
            get {
                return this.macAVAutoProtectZoneField;
            }
            set {
                this.macAVAutoProtectZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVAdminDefinedScanOptionsZone MacAVAdminDefinedScanOptionsZone {
            get {
                return this.macAVAdminDefinedScanOptionsZoneField;
            }
            set {
                this.macAVAdminDefinedScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVCommandScanOptionsZone MacAVCommandScanOptionsZone {
            get {
                return this.macAVCommandScanOptionsZoneField;
            }
            set {
                this.macAVCommandScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVAutoProtectZone LinuxAVAutoProtectZone {
            get {
                return this.linuxAVAutoProtectZoneField;
            }
            set {
                this.linuxAVAutoProtectZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVAdminDefinedScanOptionsZone LinuxAVAdminDefinedScanOptionsZone {
            get {
                return this.linuxAVAdminDefinedScanOptionsZoneField;
            }
            set {
                this.linuxAVAdminDefinedScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVCommandScanOptionsZone LinuxAVCommandScanOptionsZone {
            get {
                return this.linuxAVCommandScanOptionsZoneField;
            }
            set {
                this.linuxAVCommandScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVEmailAutoProtectZone AVEmailAutoProtectZone {
            get {
                return this.aVEmailAutoProtectZoneField;
            }
            set {
                this.aVEmailAutoProtectZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPPolicyZone HPPPolicyZone {
            get {
                return this.hPPPolicyZoneField;
            }
            set {
                this.hPPPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HidPolicyZone HidPolicyZone {
            get {
                return this.hidPolicyZoneField;
            }
            set {
                this.hidPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TdadPolicyZone TdadPolicyZone {
            get {
                return this.tdadPolicyZoneField;
            }
            set {
                this.tdadPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MemPolicyZone MemPolicyZone {
            get {
                return this.memPolicyZoneField;
            }
            set {
                this.memPolicyZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NtrPolicyZone NtrPolicyZone {
            get {
                return this.ntrPolicyZoneField;
            }
            set {
                this.ntrPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LicensingSettingZone LicensingSettingZone {
            get {
                return this.licensingSettingZoneField;
            }
            set {
                this.licensingSettingZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVAdminDefinedScanOptionsZone AVAdminDefinedScanOptionsZone {
            get {
                return this.aVAdminDefinedScanOptionsZoneField;
            }
            set {
                this.aVAdminDefinedScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVCommandScanOptionsZone AVCommandScanOptionsZone {
            get {
                return this.aVCommandScanOptionsZoneField;
            }
            set {
                this.aVCommandScanOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVQuarantineZone AVQuarantineZone {
            get {
                return this.aVQuarantineZoneField;
            }
            set {
                this.aVQuarantineZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVVirusDefOptionsZone AVVirusDefOptionsZone {
            get {
                return this.aVVirusDefOptionsZoneField;
            }
            set {
                this.aVVirusDefOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVVirusDefOptionsZone LinuxAVVirusDefOptionsZone {
            get {
                return this.linuxAVVirusDefOptionsZoneField;
            }
            set {
                this.linuxAVVirusDefOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAVVirusDefOptionsZone MacAVVirusDefOptionsZone {
            get {
                return this.macAVVirusDefOptionsZoneField;
            }
            set {
                this.macAVVirusDefOptionsZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacGEHGeneralZone MacGEHGeneralZone {
            get {
                return this.macGEHGeneralZoneField;
            }
            set {
                this.macGEHGeneralZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GEHGeneralZone GEHGeneralZone {
            get {
                return this.gEHGeneralZoneField;
            }
            set {
                this.gEHGeneralZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HidGeneralZone HidGeneralZone {
            get {
                return this.hidGeneralZoneField;
            }
            set {
                this.hidGeneralZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TdadGeneralZone TdadGeneralZone {
            get {
                return this.tdadGeneralZoneField;
            }
            set {
                this.tdadGeneralZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxGEHGeneralZone LinuxGEHGeneralZone {
            get {
                return this.linuxGEHGeneralZoneField;
            }
            set {
                this.linuxGEHGeneralZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SyvenorIPSSettingGroupZone SyvenorIPSSettingGroupZone {
            get {
                return this.syvenorIPSSettingGroupZoneField;
            }
            set {
                this.syvenorIPSSettingGroupZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SymProtectPolicyZone SymProtectPolicyZone {
            get {
                return this.symProtectPolicyZoneField;
            }
            set {
                this.symProtectPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LUPolicyZone LUPolicyZone {
            get {
                return this.lUPolicyZoneField;
            }
            set {
                this.lUPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacLUPolicyZone MacLUPolicyZone {
            get {
                return this.macLUPolicyZoneField;
            }
            set {
                this.macLUPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxLUPolicyZone LinuxLUPolicyZone {
            get {
                return this.linuxLUPolicyZoneField;
            }
            set {
                this.linuxLUPolicyZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RebootOptionsZone RebootOptionsZone {
            get {
                return this.rebootOptionsZoneField;
            }
            set {
                this.rebootOptionsZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OptimizationSettingsZone OptimizationSettingsZone
        {
            get
            {
                return this.optimizationSettingsZoneField;
            }
            set
            {
                this.optimizationSettingsZoneField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AuthParameter : Schema {
        
        private int authPacketField;
        
        private int packetIntervalField;
        
        private int rejectTimeField;
        
        private int allowTimeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AuthPacket {
            get {
                return this.authPacketField;
            }
            set {
                this.authPacketField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PacketInterval {
            get {
                return this.packetIntervalField;
            }
            set {
                this.packetIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RejectTime {
            get {
                return this.rejectTimeField;
            }
            set {
                this.rejectTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AllowTime {
            get {
                return this.allowTimeField;
            }
            set {
                this.allowTimeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class P2P : Schema {

        private AuthParameter authParameterField;
        
        private bool enableAuthenticationField;
        
        private bool enableClientActivityLogField = false;
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AuthParameter AuthParameter {
            get {
                return this.authParameterField;
            }
            set {
                this.authParameterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableAuthentication {
            get {
                return this.enableAuthenticationField;
            }
            set {
                this.enableAuthenticationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableClientActivityLog {
            get {
                return this.enableClientActivityLogField;
            }
            set {
                this.enableClientActivityLogField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DnsQuery : Schema {
        
        private long frequencyField = 1800000L;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "1800000")]
        public long Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ICMPQuery : Schema {
        
        private long frequencyField = 1800000L;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "1800000")]
        public long Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FirewallEnabled : Schema {
        
        private bool enableField;
        
        private bool enableFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableSpecified {
            get {
                return this.enableFieldSpecified;
            }
            set {
                this.enableFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NtrPolicyLink : Schema {
        
        private Link[] linkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MemPolicyLink : Schema {
        
        private Link[] linkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LicensingSettingLink : Schema {
        
        private Link[] linkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GEHPolicy : Schema {
        
        private Link[] linkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AVPolicy : Schema {
        
        private Link[] linkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EAPAuthentication : Schema {
        
        private bool enableField;
        
        private bool enableTransparentModeField;
        
        private bool enableSupplicantField;
        
        private bool enableSNACNPField;
        
        private int sNACNPWaitTimeoutField;

        public EAPAuthentication() {
            this.enableField = true;
            this.enableSupplicantField = false;
            this.enableSNACNPField = true;
            this.sNACNPWaitTimeoutField = 3;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableTransparentMode {
            get {
                return this.enableTransparentModeField;
            }
            set {
                this.enableTransparentModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableSupplicant {
            get {
                return this.enableSupplicantField;
            }
            set {
                this.enableSupplicantField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSNACNP {
            get {
                return this.enableSNACNPField;
            }
            set {
                this.enableSNACNPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(3)]
        public int SNACNPWaitTimeout {
            get {
                return this.sNACNPWaitTimeoutField;
            }
            set {
                this.sNACNPWaitTimeoutField = value;
            }
        }
    }
}
