namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ThreatTracerOptions : Schema {
        private bool enableThreatTracerField;
        
        private bool lockEnableThreatTracerField;
        
        private ThreatTracerOptionsApplyModeEnableThreatTracer applyModeEnableThreatTracerField;
        
        private bool resolveSourceComputerIPAddressField;
        
        private bool lockResolveSourceComputerIPAddressField;
        
        private ThreatTracerOptionsApplyModeResolveSourceComputerIPAddress applyModeResolveSourceComputerIPAddressField;
        
        private bool pollForNetworkSessionsField;
        
        private bool lockPollForNetworkSessionsField;
        
        private ThreatTracerOptionsApplyModePollForNetworkSessions applyModePollForNetworkSessionsField;
        
        private long pollingIntervalField;
        
        private bool lockPollingIntervalField;
        
        private ThreatTracerOptionsApplyModePollingInterval applyModePollingIntervalField;
        
        private bool clientFirewallAutoBlockField;
        
        private bool lockClientFirewallAutoBlockField;
        
        private ThreatTracerOptionsApplyModeClientFirewallAutoBlock applyModeClientFirewallAutoBlockField;
        
        public ThreatTracerOptions() {
            this.enableThreatTracerField = true;
            this.lockEnableThreatTracerField = false;
            this.applyModeEnableThreatTracerField = ThreatTracerOptionsApplyModeEnableThreatTracer.ADMIN;
            this.resolveSourceComputerIPAddressField = true;
            this.lockResolveSourceComputerIPAddressField = false;
            this.applyModeResolveSourceComputerIPAddressField = ThreatTracerOptionsApplyModeResolveSourceComputerIPAddress.ADMIN;
            this.pollForNetworkSessionsField = true;
            this.lockPollForNetworkSessionsField = false;
            this.applyModePollForNetworkSessionsField = ThreatTracerOptionsApplyModePollForNetworkSessions.ADMIN;
            this.pollingIntervalField = ((long)(1000));
            this.lockPollingIntervalField = false;
            this.applyModePollingIntervalField = ThreatTracerOptionsApplyModePollingInterval.ADMIN;
            this.clientFirewallAutoBlockField = true;
            this.lockClientFirewallAutoBlockField = false;
            this.applyModeClientFirewallAutoBlockField = ThreatTracerOptionsApplyModeClientFirewallAutoBlock.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableThreatTracer {
            get {
                return this.enableThreatTracerField;
            }
            set {
                this.enableThreatTracerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableThreatTracer {
            get {
                return this.lockEnableThreatTracerField;
            }
            set {
                this.lockEnableThreatTracerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatTracerOptionsApplyModeEnableThreatTracer.ADMIN)]
        public ThreatTracerOptionsApplyModeEnableThreatTracer ApplyModeEnableThreatTracer {
            get {
                return this.applyModeEnableThreatTracerField;
            }
            set {
                this.applyModeEnableThreatTracerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ResolveSourceComputerIPAddress {
            get {
                return this.resolveSourceComputerIPAddressField;
            }
            set {
                this.resolveSourceComputerIPAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockResolveSourceComputerIPAddress {
            get {
                return this.lockResolveSourceComputerIPAddressField;
            }
            set {
                this.lockResolveSourceComputerIPAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatTracerOptionsApplyModeResolveSourceComputerIPAddress.ADMIN)]
        public ThreatTracerOptionsApplyModeResolveSourceComputerIPAddress ApplyModeResolveSourceComputerIPAddress {
            get {
                return this.applyModeResolveSourceComputerIPAddressField;
            }
            set {
                this.applyModeResolveSourceComputerIPAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool PollForNetworkSessions {
            get {
                return this.pollForNetworkSessionsField;
            }
            set {
                this.pollForNetworkSessionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPollForNetworkSessions {
            get {
                return this.lockPollForNetworkSessionsField;
            }
            set {
                this.lockPollForNetworkSessionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatTracerOptionsApplyModePollForNetworkSessions.ADMIN)]
        public ThreatTracerOptionsApplyModePollForNetworkSessions ApplyModePollForNetworkSessions {
            get {
                return this.applyModePollForNetworkSessionsField;
            }
            set {
                this.applyModePollForNetworkSessionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "1000")]
        public long PollingInterval {
            get {
                return this.pollingIntervalField;
            }
            set {
                this.pollingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPollingInterval {
            get {
                return this.lockPollingIntervalField;
            }
            set {
                this.lockPollingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatTracerOptionsApplyModePollingInterval.ADMIN)]
        public ThreatTracerOptionsApplyModePollingInterval ApplyModePollingInterval {
            get {
                return this.applyModePollingIntervalField;
            }
            set {
                this.applyModePollingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ClientFirewallAutoBlock {
            get {
                return this.clientFirewallAutoBlockField;
            }
            set {
                this.clientFirewallAutoBlockField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockClientFirewallAutoBlock {
            get {
                return this.lockClientFirewallAutoBlockField;
            }
            set {
                this.lockClientFirewallAutoBlockField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatTracerOptionsApplyModeClientFirewallAutoBlock.ADMIN)]
        public ThreatTracerOptionsApplyModeClientFirewallAutoBlock ApplyModeClientFirewallAutoBlock {
            get {
                return this.applyModeClientFirewallAutoBlockField;
            }
            set {
                this.applyModeClientFirewallAutoBlockField = value;
            }
        }
    }
}
