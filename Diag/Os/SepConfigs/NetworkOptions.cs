namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NetworkOptions : Schema {
        
        private bool trustNetAPField;
        
        private bool lockTrustNetAPField;
        
        private NetworkOptionsApplyModeTrustNetAP applyModeTrustNetAPField;
        
        private bool enableCacheField;
        
        private bool lockEnableCacheField;
        
        private NetworkOptionsApplyModeEnableCache applyModeEnableCacheField;
        
        private long cacheEntriesField;
        
        private bool lockCacheEntriesField;
        
        private NetworkOptionsApplyModeCacheEntries applyModeCacheEntriesField;
        
        private long cacheTimeoutField;
        
        private bool lockCacheTimeoutField;
        
        private NetworkOptionsApplyModeCacheTimeout applyModeCacheTimeoutField;
        
        public NetworkOptions() {
            this.trustNetAPField = false;
            this.lockTrustNetAPField = false;
            this.applyModeTrustNetAPField = NetworkOptionsApplyModeTrustNetAP.ADMIN;
            this.enableCacheField = false;
            this.lockEnableCacheField = false;
            this.applyModeEnableCacheField = NetworkOptionsApplyModeEnableCache.ADMIN;
            this.cacheEntriesField = 0;
            this.lockCacheEntriesField = false;
            this.applyModeCacheEntriesField = NetworkOptionsApplyModeCacheEntries.ADMIN;
            this.cacheTimeoutField = 0;
            this.lockCacheTimeoutField = false;
            this.applyModeCacheTimeoutField = NetworkOptionsApplyModeCacheTimeout.ADMIN;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool TrustNetAP {
            get {
                return this.trustNetAPField;
            }
            set {
                this.trustNetAPField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockTrustNetAP {
            get {
                return this.lockTrustNetAPField;
            }
            set {
                this.lockTrustNetAPField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(NetworkOptionsApplyModeTrustNetAP.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NetworkOptionsApplyModeTrustNetAP ApplyModeTrustNetAP {
            get {
                return this.applyModeTrustNetAPField;
            }
            set {
                this.applyModeTrustNetAPField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool EnableCache {
            get {
                return this.enableCacheField;
            }
            set {
                this.enableCacheField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockEnableCache {
            get {
                return this.lockEnableCacheField;
            }
            set {
                this.lockEnableCacheField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(NetworkOptionsApplyModeEnableCache.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NetworkOptionsApplyModeEnableCache ApplyModeEnableCache {
            get {
                return this.applyModeEnableCacheField;
            }
            set {
                this.applyModeEnableCacheField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long CacheEntries {
            get {
                return this.cacheEntriesField;
            }
            set {
                this.cacheEntriesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockCacheEntries {
            get {
                return this.lockCacheEntriesField;
            }
            set {
                this.lockCacheEntriesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(NetworkOptionsApplyModeCacheEntries.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NetworkOptionsApplyModeCacheEntries ApplyModeCacheEntries {
            get {
                return this.applyModeCacheEntriesField;
            }
            set {
                this.applyModeCacheEntriesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long CacheTimeout {
            get {
                return this.cacheTimeoutField;
            }
            set {
                this.cacheTimeoutField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LockCacheTimeout {
            get {
                return this.lockCacheTimeoutField;
            }
            set {
                this.lockCacheTimeoutField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(NetworkOptionsApplyModeCacheTimeout.ADMIN)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NetworkOptionsApplyModeCacheTimeout ApplyModeCacheTimeout {
            get {
                return this.applyModeCacheTimeoutField;
            }
            set {
                this.applyModeCacheTimeoutField = value;
            }
        }
    }
}
