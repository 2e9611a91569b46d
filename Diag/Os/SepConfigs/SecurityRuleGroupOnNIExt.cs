namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SecurityRuleGroupOnNIExt : Schema
    {

        private SecurityRuleGroupLink securityRuleGroupLinkField;

        private NetworkInterface networkInterfaceField;

        private NetworkInterfaceGroupLink networkInterfaceGroupLinkField;

        private bool enableField;

        public SecurityRuleGroupOnNIExt()
        {
            this.enableField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityRuleGroupLink SecurityRuleGroupLink
        {
            get
            {
                return this.securityRuleGroupLinkField;
            }
            set
            {
                this.securityRuleGroupLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetworkInterface NetworkInterface
        {
            get
            {
                return this.networkInterfaceField;
            }
            set
            {
                this.networkInterfaceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NetworkInterfaceGroupLink NetworkInterfaceGroupLink
        {
            get
            {
                return this.networkInterfaceGroupLinkField;
            }
            set
            {
                this.networkInterfaceGroupLinkField = value;
            }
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
    }
}
