using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class DhcpServerAddress : Schema
    {

        private MacAddress[] macAddressField;

        private SubNet[] subNetField;

        private IpRange[] ipRangeField;

        private IpAddress[] ipAddressField;

        private Link[] linkField;

        private Ipv6SubNet[] ipv6SubNetField;

        private Ipv6Range[] ipv6RangeField;

        private Ipv6Address[] ipv6AddressField;

        private DhcpServerAddressOperator operatorField;

        public DhcpServerAddress()
        {
            this.operatorField = DhcpServerAddressOperator.EQUAL;
        }

        [System.Xml.Serialization.XmlElementAttribute("MacAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAddress[] MacAddress
        {
            get
            {
                return this.macAddressField;
            }
            set
            {
                this.macAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SubNet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SubNet[] SubNet
        {
            get
            {
                return this.subNetField;
            }
            set
            {
                this.subNetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("IpRange", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public IpRange[] IpRange
        {
            get
            {
                return this.ipRangeField;
            }
            set
            {
                this.ipRangeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("IpAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public IpAddress[] IpAddress
        {
            get
            {
                return this.ipAddressField;
            }
            set
            {
                this.ipAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link
        {
            get
            {
                return this.linkField;
            }
            set
            {
                this.linkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6SubNet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6SubNet[] Ipv6SubNet
        {
            get
            {
                return this.ipv6SubNetField;
            }
            set
            {
                this.ipv6SubNetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6Range", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6Range[] Ipv6Range
        {
            get
            {
                return this.ipv6RangeField;
            }
            set
            {
                this.ipv6RangeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6Address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6Address[] Ipv6Address
        {
            get
            {
                return this.ipv6AddressField;
            }
            set
            {
                this.ipv6AddressField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DhcpServerAddressOperator.EQUAL)]
        public DhcpServerAddressOperator Operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class GatewayAddress : Schema
    {

        private MacAddress[] macAddressField;

        private SubNet[] subNetField;

        private IpRange[] ipRangeField;

        private IpAddress[] ipAddressField;

        private Ipv6SubNet[] ipv6SubNetField;

        private Ipv6Range[] ipv6RangeField;

        private Ipv6Address[] ipv6AddressField;

        private Link[] linkField;

        private GatewayAddressOperator operatorField;

        public GatewayAddress()
        {
            this.operatorField = GatewayAddressOperator.EQUAL;
        }

        [System.Xml.Serialization.XmlElementAttribute("MacAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacAddress[] MacAddress
        {
            get
            {
                return this.macAddressField;
            }
            set
            {
                this.macAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SubNet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SubNet[] SubNet
        {
            get
            {
                return this.subNetField;
            }
            set
            {
                this.subNetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("IpRange", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public IpRange[] IpRange
        {
            get
            {
                return this.ipRangeField;
            }
            set
            {
                this.ipRangeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("IpAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public IpAddress[] IpAddress
        {
            get
            {
                return this.ipAddressField;
            }
            set
            {
                this.ipAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6SubNet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6SubNet[] Ipv6SubNet
        {
            get
            {
                return this.ipv6SubNetField;
            }
            set
            {
                this.ipv6SubNetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6Range", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6Range[] Ipv6Range
        {
            get
            {
                return this.ipv6RangeField;
            }
            set
            {
                this.ipv6RangeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ipv6Address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Ipv6Address[] Ipv6Address
        {
            get
            {
                return this.ipv6AddressField;
            }
            set
            {
                this.ipv6AddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link
        {
            get
            {
                return this.linkField;
            }
            set
            {
                this.linkField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(GatewayAddressOperator.EQUAL)]
        public GatewayAddressOperator Operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class AlSignature : Schema
    {

        private GatewayAddress[] gatewayAddressField;

        private DhcpServerAddress[] dhcpServerAddressField;

        private LocalHostAddress[] localHostAddressField;

        private CmsConnection[] cmsConnectionField;

        private NetworkConnection[] networkConnectionField;

        private AlHostIntegrity[] alHostIntegrityField;

        private TPMDevice[] tPMDeviceField;

        private DnsServerAddress[] dnsServerAddressField;

        private WinsServerAddress[] winsServerAddressField;

        private DnsServerName[] dnsServerNameField;

        private WinsServerName[] winsServerNameField;

        private RegistryEntry registryEntryField;

        private DNSResolvedName dNSResolvedNameField;

        private WirelessSSID[] wirelessSSIDField;

        private NICDescription[] nICDescriptionField;

        private DomainNameType[] domainNameTypeField;

        private RemoteDeviceCommunication[] remoteDeviceCommunicationField;

        private ICMPRequest[] iCMPRequestField;

        private bool enableField;

        private bool includeField;

        public AlSignature()
        {
            this.enableField = true;
            this.includeField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute("GatewayAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GatewayAddress[] GatewayAddress
        {
            get
            {
                return this.gatewayAddressField;
            }
            set
            {
                this.gatewayAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DhcpServerAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DhcpServerAddress[] DhcpServerAddress
        {
            get
            {
                return this.dhcpServerAddressField;
            }
            set
            {
                this.dhcpServerAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("LocalHostAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LocalHostAddress[] LocalHostAddress
        {
            get
            {
                return this.localHostAddressField;
            }
            set
            {
                this.localHostAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CmsConnection", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CmsConnection[] CmsConnection
        {
            get
            {
                return this.cmsConnectionField;
            }
            set
            {
                this.cmsConnectionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("NetworkConnection", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetworkConnection[] NetworkConnection
        {
            get
            {
                return this.networkConnectionField;
            }
            set
            {
                this.networkConnectionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AlHostIntegrity", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AlHostIntegrity[] AlHostIntegrity
        {
            get
            {
                return this.alHostIntegrityField;
            }
            set
            {
                this.alHostIntegrityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("TPMDevice", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TPMDevice[] TPMDevice
        {
            get
            {
                return this.tPMDeviceField;
            }
            set
            {
                this.tPMDeviceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DnsServerAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DnsServerAddress[] DnsServerAddress
        {
            get
            {
                return this.dnsServerAddressField;
            }
            set
            {
                this.dnsServerAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("WinsServerAddress", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WinsServerAddress[] WinsServerAddress
        {
            get
            {
                return this.winsServerAddressField;
            }
            set
            {
                this.winsServerAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DnsServerName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DnsServerName[] DnsServerName
        {
            get
            {
                return this.dnsServerNameField;
            }
            set
            {
                this.dnsServerNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("WinsServerName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WinsServerName[] WinsServerName
        {
            get
            {
                return this.winsServerNameField;
            }
            set
            {
                this.winsServerNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RegistryEntry RegistryEntry
        {
            get
            {
                return this.registryEntryField;
            }
            set
            {
                this.registryEntryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DNSResolvedName DNSResolvedName
        {
            get
            {
                return this.dNSResolvedNameField;
            }
            set
            {
                this.dNSResolvedNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("WirelessSSID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WirelessSSID[] WirelessSSID
        {
            get
            {
                return this.wirelessSSIDField;
            }
            set
            {
                this.wirelessSSIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("NICDescription", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NICDescription[] NICDescription
        {
            get
            {
                return this.nICDescriptionField;
            }
            set
            {
                this.nICDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DomainNameType", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DomainNameType[] DomainNameType
        {
            get
            {
                return this.domainNameTypeField;
            }
            set
            {
                this.domainNameTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RemoteDeviceCommunication", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RemoteDeviceCommunication[] RemoteDeviceCommunication
        {
            get
            {
                return this.remoteDeviceCommunicationField;
            }
            set
            {
                this.remoteDeviceCommunicationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ICMPRequest", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ICMPRequest[] ICMPRequest
        {
            get
            {
                return this.iCMPRequestField;
            }
            set
            {
                this.iCMPRequestField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Include
        {
            get
            {
                return this.includeField;
            }
            set
            {
                this.includeField = value;
            }
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class Location : Schema
    {

        private SharingSettingLink sharingSettingLinkField;

        private LocalSecuritySettingLink localSecuritySettingLinkField;

        private MacLocalSecuritySettingLink macLocalSecuritySettingLinkField;

        private AlSignature[] alSignatureField;

        private ControlMode controlModeField;

        private SmsCommunication smsCommunicationField;

        private HostIntegrity hostIntegrityField;

        private SilentMode silentModeField;

        private SilentModeEx silentModeExField;

        private UserInterface userInterfaceField;

        private OSProtectionSettingGroupLink oSProtectionSettingGroupLinkField;

        private CommunicationSettingLink communicationSettingLinkField;

        private ExternalCommunicationSettingLink externalCommunicationSettingLinkField;

        private NXProtectionGroupLink nXProtectionGroupLinkField;

        private DeviceManagerSettingGroupLink deviceManagerSettingGroupLinkField;

        private MacDeviceManagerSettingGroupLink macDeviceManagerSettingGroupLinkField;

        private EAPAuthentication eAPAuthenticationField;

        private AVPolicy aVPolicyField;

        private HPPPolicyLink hPPPolicyLinkField;

        private ElamDriverOptionsLink elamDriverOptionsLinkField;

        private GEHPolicy gEHPolicyField;

        private HidPolicy hidPolicyField;

        private TdadPolicy tdadPolicyField;

        private LicensingSettingLink licensingSettingLinkField;

        private MemPolicyLink memPolicyLinkField;

        private NtrPolicyLink ntrPolicyLinkField;

        private FirewallEnabled firewallEnabledField;

        private SyvenorIPSSettingGroupLink syvenorIPSSettingGroupLinkField;

        private SyvenorPEPSettingGroupLink syvenorPEPSettingGroupLinkField;

        private MacSyvenorIPSSettingGroupLink macSyvenorIPSSettingGroupLinkField;

        private ICMPQuery iCMPQueryField;

        private DnsQuery dnsQueryField;

        private Link[] linkField;

        private P2P p2PField;

        private string nameField;

        private string idField;

        private string descriptionField;

        private string alGatewayMacField;

        private bool enableField;

        private bool excludedFromAlField;

        public Location()
        {
            this.enableField = true;
            this.excludedFromAlField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SharingSettingLink SharingSettingLink
        {
            get
            {
                return this.sharingSettingLinkField;
            }
            set
            {
                this.sharingSettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LocalSecuritySettingLink LocalSecuritySettingLink
        {
            get
            {
                return this.localSecuritySettingLinkField;
            }
            set
            {
                this.localSecuritySettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacLocalSecuritySettingLink MacLocalSecuritySettingLink
        {
            get
            {
                return this.macLocalSecuritySettingLinkField;
            }
            set
            {
                this.macLocalSecuritySettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AlSignature", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AlSignature[] AlSignature
        {
            get
            {
                return this.alSignatureField;
            }
            set
            {
                this.alSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ControlMode ControlMode
        {
            get
            {
                return this.controlModeField;
            }
            set
            {
                this.controlModeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SmsCommunication SmsCommunication
        {
            get
            {
                return this.smsCommunicationField;
            }
            set
            {
                this.smsCommunicationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HostIntegrity HostIntegrity
        {
            get
            {
                return this.hostIntegrityField;
            }
            set
            {
                this.hostIntegrityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SilentMode SilentMode
        {
            get
            {
                return this.silentModeField;
            }
            set
            {
                this.silentModeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SilentModeEx SilentModeEx
        {
            get
            {
                return this.silentModeExField;
            }
            set
            {
                this.silentModeExField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UserInterface UserInterface
        {
            get
            {
                return this.userInterfaceField;
            }
            set
            {
                this.userInterfaceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OSProtectionSettingGroupLink OSProtectionSettingGroupLink
        {
            get
            {
                return this.oSProtectionSettingGroupLinkField;
            }
            set
            {
                this.oSProtectionSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CommunicationSettingLink CommunicationSettingLink
        {
            get
            {
                return this.communicationSettingLinkField;
            }
            set
            {
                this.communicationSettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ExternalCommunicationSettingLink ExternalCommunicationSettingLink
        {
            get
            {
                return this.externalCommunicationSettingLinkField;
            }
            set
            {
                this.externalCommunicationSettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NXProtectionGroupLink NXProtectionGroupLink
        {
            get
            {
                return this.nXProtectionGroupLinkField;
            }
            set
            {
                this.nXProtectionGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DeviceManagerSettingGroupLink DeviceManagerSettingGroupLink
        {
            get
            {
                return this.deviceManagerSettingGroupLinkField;
            }
            set
            {
                this.deviceManagerSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacDeviceManagerSettingGroupLink MacDeviceManagerSettingGroupLink
        {
            get
            {
                return this.macDeviceManagerSettingGroupLinkField;
            }
            set
            {
                this.macDeviceManagerSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EAPAuthentication EAPAuthentication
        {
            get
            {
                return this.eAPAuthenticationField;
            }
            set
            {
                this.eAPAuthenticationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVPolicy AVPolicy
        {
            get
            {
                return this.aVPolicyField;
            }
            set
            {
                this.aVPolicyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HPPPolicyLink HPPPolicyLink
        {
            get
            {
                return this.hPPPolicyLinkField;
            }
            set
            {
                this.hPPPolicyLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ElamDriverOptionsLink ElamDriverOptionsLink
        {
            get
            {
                return this.elamDriverOptionsLinkField;
            }
            set
            {
                this.elamDriverOptionsLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GEHPolicy GEHPolicy
        {
            get
            {
                return this.gEHPolicyField;
            }
            set
            {
                this.gEHPolicyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HidPolicy HidPolicy
        {
            get
            {
                return this.hidPolicyField;
            }
            set
            {
                this.hidPolicyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TdadPolicy TdadPolicy
        {
            get
            {
                return this.tdadPolicyField;
            }
            set
            {
                this.tdadPolicyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LicensingSettingLink LicensingSettingLink
        {
            get
            {
                return this.licensingSettingLinkField;
            }
            set
            {
                this.licensingSettingLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MemPolicyLink MemPolicyLink
        {
            get
            {
                return this.memPolicyLinkField;
            }
            set
            {
                this.memPolicyLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NtrPolicyLink NtrPolicyLink
        {
            get
            {
                return this.ntrPolicyLinkField;
            }
            set
            {
                this.ntrPolicyLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FirewallEnabled FirewallEnabled
        {
            get
            {
                return this.firewallEnabledField;
            }
            set
            {
                this.firewallEnabledField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SyvenorIPSSettingGroupLink SyvenorIPSSettingGroupLink
        {
            get
            {
                return this.syvenorIPSSettingGroupLinkField;
            }
            set
            {
                this.syvenorIPSSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SyvenorPEPSettingGroupLink SyvenorPEPSettingGroupLink
        {
            get
            {
                return this.syvenorPEPSettingGroupLinkField;
            }
            set
            {
                this.syvenorPEPSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacSyvenorIPSSettingGroupLink MacSyvenorIPSSettingGroupLink
        {
            get
            {
                return this.macSyvenorIPSSettingGroupLinkField;
            }
            set
            {
                this.macSyvenorIPSSettingGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ICMPQuery ICMPQuery
        {
            get
            {
                return this.iCMPQueryField;
            }
            set
            {
                this.iCMPQueryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DnsQuery DnsQuery
        {
            get
            {
                return this.dnsQueryField;
            }
            set
            {
                this.dnsQueryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Link[] Link
        {
            get
            {
                return this.linkField;
            }
            set
            {
                this.linkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public P2P P2P
        {
            get
            {
                return this.p2PField;
            }
            set
            {
                this.p2PField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlGatewayMac
        {
            get
            {
                return this.alGatewayMacField;
            }
            set
            {
                this.alGatewayMacField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ExcludedFromAl
        {
            get
            {
                return this.excludedFromAlField;
            }
            set
            {
                this.excludedFromAlField = value;
            }
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class SilentModeEx : Schema
    {

        private bool enableField;

        private bool absoluteSilentField;

        public SilentModeEx()
        {
            this.enableField = true;
            this.absoluteSilentField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AbsoluteSilent
        {
            get
            {
                return this.absoluteSilentField;
            }
            set
            {
                this.absoluteSilentField = value;
            }
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class UserInterface : Schema
    {

        private AttackingSelfTestButton attackingSelfTestButtonField;

        private MasterSwitchButton masterSwitchButtonField;

        private MasterSwitchOutgoingButton masterSwitchOutgoingButtonField;

        private LogViewerInterface logViewerInterfaceField;

        private NotificationDisplayTime notificationDisplayTimeField;

        private ApplicationDeviceControl applicationDeviceControlField;

        private bool hideSystemTrayIconField;

        private bool allowAllIpTrafficField;

        private bool clientAskBeforeAllowField;

        private bool nTPAllowEnableDisableField;

        private bool enableMetroNotificationField;

        private bool nTPAllowOnlyAdminField;

        public UserInterface()
        {
            this.hideSystemTrayIconField = false;
            this.allowAllIpTrafficField = true;
            this.clientAskBeforeAllowField = true;
            this.nTPAllowEnableDisableField = true;
            this.enableMetroNotificationField = true;
            this.nTPAllowOnlyAdminField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AttackingSelfTestButton AttackingSelfTestButton
        {
            get
            {
                return this.attackingSelfTestButtonField;
            }
            set
            {
                this.attackingSelfTestButtonField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MasterSwitchButton MasterSwitchButton
        {
            get
            {
                return this.masterSwitchButtonField;
            }
            set
            {
                this.masterSwitchButtonField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MasterSwitchOutgoingButton MasterSwitchOutgoingButton
        {
            get
            {
                return this.masterSwitchOutgoingButtonField;
            }
            set
            {
                this.masterSwitchOutgoingButtonField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LogViewerInterface LogViewerInterface
        {
            get
            {
                return this.logViewerInterfaceField;
            }
            set
            {
                this.logViewerInterfaceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NotificationDisplayTime NotificationDisplayTime
        {
            get
            {
                return this.notificationDisplayTimeField;
            }
            set
            {
                this.notificationDisplayTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ApplicationDeviceControl ApplicationDeviceControl
        {
            get
            {
                return this.applicationDeviceControlField;
            }
            set
            {
                this.applicationDeviceControlField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool HideSystemTrayIcon
        {
            get
            {
                return this.hideSystemTrayIconField;
            }
            set
            {
                this.hideSystemTrayIconField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowAllIpTraffic
        {
            get
            {
                return this.allowAllIpTrafficField;
            }
            set
            {
                this.allowAllIpTrafficField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ClientAskBeforeAllow
        {
            get
            {
                return this.clientAskBeforeAllowField;
            }
            set
            {
                this.clientAskBeforeAllowField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NTPAllowEnableDisable
        {
            get
            {
                return this.nTPAllowEnableDisableField;
            }
            set
            {
                this.nTPAllowEnableDisableField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableMetroNotification
        {
            get
            {
                return this.enableMetroNotificationField;
            }
            set
            {
                this.enableMetroNotificationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NTPAllowOnlyAdmin
        {
            get
            {
                return this.nTPAllowOnlyAdminField;
            }
            set
            {
                this.nTPAllowOnlyAdminField = value;
            }
        }
    }
}
