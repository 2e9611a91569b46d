namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReverseDNS : Schema
    {

        private bool enableField;

        private long cacheSizeField;

        private bool cacheSizeFieldSpecified;

        private long noNameCacheSizeField;

        private bool noNameCacheSizeFieldSpecified;

        private long waitPacketNumField;

        private bool waitPacketNumFieldSpecified;

        private long retryCountField;

        private bool retryCountFieldSpecified;

        private long nameTTLField;

        private bool nameTTLFieldSpecified;

        private long noNameTTLField;

        private bool noNameTTLFieldSpecified;

        private long requestThresholdField;

        private bool requestThresholdFieldSpecified;

        private long recoveryInternalField;

        private bool recoveryInternalFieldSpecified;

        public ReverseDNS()
        {
            this.enableField = true;
        }

        [System.Xml.Serialization.XmlAttribute()]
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

        [System.Xml.Serialization.XmlAttribute()]
        public long CacheSize
        {
            get
            {
                return this.cacheSizeField;
            }
            set
            {
                this.cacheSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CacheSizeSpecified
        {
            get
            {
                return this.cacheSizeFieldSpecified;
            }
            set
            {
                this.cacheSizeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long NoNameCacheSize
        {
            get
            {
                return this.noNameCacheSizeField;
            }
            set
            {
                this.noNameCacheSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoNameCacheSizeSpecified
        {
            get
            {
                return this.noNameCacheSizeFieldSpecified;
            }
            set
            {
                this.noNameCacheSizeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long WaitPacketNum
        {
            get
            {
                return this.waitPacketNumField;
            }
            set
            {
                this.waitPacketNumField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WaitPacketNumSpecified
        {
            get
            {
                return this.waitPacketNumFieldSpecified;
            }
            set
            {
                this.waitPacketNumFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long RetryCount
        {
            get
            {
                return this.retryCountField;
            }
            set
            {
                this.retryCountField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetryCountSpecified
        {
            get
            {
                return this.retryCountFieldSpecified;
            }
            set
            {
                this.retryCountFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long NameTTL
        {
            get
            {
                return this.nameTTLField;
            }
            set
            {
                this.nameTTLField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NameTTLSpecified
        {
            get
            {
                return this.nameTTLFieldSpecified;
            }
            set
            {
                this.nameTTLFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long NoNameTTL
        {
            get
            {
                return this.noNameTTLField;
            }
            set
            {
                this.noNameTTLField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoNameTTLSpecified
        {
            get
            {
                return this.noNameTTLFieldSpecified;
            }
            set
            {
                this.noNameTTLFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long RequestThreshold
        {
            get
            {
                return this.requestThresholdField;
            }
            set
            {
                this.requestThresholdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestThresholdSpecified
        {
            get
            {
                return this.requestThresholdFieldSpecified;
            }
            set
            {
                this.requestThresholdFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long RecoveryInternal
        {
            get
            {
                return this.recoveryInternalField;
            }
            set
            {
                this.recoveryInternalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecoveryInternalSpecified
        {
            get
            {
                return this.recoveryInternalFieldSpecified;
            }
            set
            {
                this.recoveryInternalFieldSpecified = value;
            }
        }
    }
}
