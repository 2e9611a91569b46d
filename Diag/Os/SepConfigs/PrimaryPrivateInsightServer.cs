using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PrimaryPrivateInsightServer : Alvovio.Diag.Os.SepConfigs.Schema  {

        private string addressField;

        private int portField;

        private PrimaryPrivateInsightServerProtocol protocolField;

        private bool httpsVerifyCAField;

        private bool legacyClientSupportField;

        public PrimaryPrivateInsightServer()
        {
            this.protocolField = PrimaryPrivateInsightServerProtocol.HTTP;
            this.httpsVerifyCAField = false;
            this.legacyClientSupportField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(PrimaryPrivateInsightServerProtocol.HTTP)]
        public PrimaryPrivateInsightServerProtocol Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool HttpsVerifyCA {
            get {
                return this.httpsVerifyCAField;
            }
            set {
                this.httpsVerifyCAField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LegacyClientSupport {
            get {
                return this.legacyClientSupportField;
            }
            set {
                this.legacyClientSupportField = value;
            }
        }
    }
}
