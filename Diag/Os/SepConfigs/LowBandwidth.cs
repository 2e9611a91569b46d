using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LowBandwidth : Alvovio.Diag.Os.SepConfigs.Schema  {

        private ContentThreshold[] contentThresholdField;

        private bool enableLowBandwidthField;

        private bool enableLowConnectivityField;

        private bool enableLowConnectivityClientField;

        private int networkWeeklyBandwidthLimitKbField;

        public LowBandwidth()
        {
            this.enableLowBandwidthField = false;
            this.enableLowConnectivityField = false;
            this.enableLowConnectivityClientField = false;
            this.networkWeeklyBandwidthLimitKbField = 0;
        }

        [System.Xml.Serialization.XmlElementAttribute("ContentThreshold", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ContentThreshold[] ContentThreshold {
            get {
                return this.contentThresholdField;
            }
            set {
                this.contentThresholdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableLowBandwidth {
            get {
                return this.enableLowBandwidthField;
            }
            set {
                this.enableLowBandwidthField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableLowConnectivity {
            get {
                return this.enableLowConnectivityField;
            }
            set {
                this.enableLowConnectivityField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableLowConnectivityClient {
            get {
                return this.enableLowConnectivityClientField;
            }
            set {
                this.enableLowConnectivityClientField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int NetworkWeeklyBandwidthLimitKb {
            get {
                return this.networkWeeklyBandwidthLimitKbField;
            }
            set {
                this.networkWeeklyBandwidthLimitKbField = value;
            }
        }
    }

}
